/*
 * Step keys in declared order, from InvokeFishingPrepareDelay at 0 to InvokeFishingHiFive_end at
 * 19, so inserting a member renumbers every later one.
 */
namespace BaseFrame
{
	public enum eCoroutineType
	{
		InvokeFishingPrepareDelay,
		InvokeCastReady,
		InvokeSetBiteReady,
		InvokeSetBiteAction,
		InvokeSetBiting,
		InvokeCameraStrikeMoveComplete,
		InvokeCameraPredationMoveComplete,
		InvokeCompleteRunAwayWarning,
		InvokeCompleteRunAwayStart,
		InvokeCompleteRunAwayPinStop,
		InvokeCompleteRunAwayBrakeNpcAni,
		InvokeCompleteFeverResult,
		InvokeHideWhiteFadeEffect,
		InvokeFishing_Sunglasses,
		InvokeFishing_Sunglasses_Info,
		InvokeFishing_Sunglasses_Give,
		InvokeFishingHiFive_1,
		InvokeFishingHiFive_2,
		InvokeFishingHiFive_3,
		InvokeFishingHiFive_end
	}
}
