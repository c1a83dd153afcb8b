/*
 * Reinforce outcome kinds: None is 0 and Success is 1.
 */
namespace BaseFrame
{
	public enum eItemReinforceSuccessRateType
	{
		None,
		Success
	}
}
