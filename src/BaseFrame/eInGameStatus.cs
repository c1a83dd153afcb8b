/*
 * States are numbered in declared order from None 0 to Fail 22; Fishing_Sunglasses_Give is 14 and
 * Fishing_Hifive 15, so inserting an earlier member moves that bound.
 */
namespace BaseFrame
{
	// FF_InGame_Ui.PlayEffectSeaRipple keeps the sea sound for the values below 15.
	public enum eInGameStatus
	{
		None,
		Partner_View,
		Fishing_Prepare_Delay,
		Cast_ready,
		Cast_pinMove,
		Casting,
		Bite_ready,
		Bite_action,
		Biting,
		Predation,
		Fighting,
		Fish_catch,
		Fishing_Sunglasses,
		Fishing_Sunglasses_Info,
		Fishing_Sunglasses_Give,
		Fishing_Hifive,
		Fishing_Hifive_1,
		Fishing_Hifive_2,
		Fishing_Hifive_3,
		Fishing_Hifive_end,
		Landing,
		Fish_escape,
		Fail
	}
}
