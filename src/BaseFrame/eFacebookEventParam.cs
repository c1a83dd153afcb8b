/*
 * Event parameter names, valued 0 for Title_Enter through 8 for Item_Trade.
 */
namespace BaseFrame
{
	public enum eFacebookEventParam
	{
		Title_Enter,
		Player_NickName_Create,
		Progress_Tutorial,
		Complete_Tutorial,
		Achieve_Level,
		Item_Reinforce,
		Item_Repair,
		Item_Sell,
		Item_Trade
	}
}
