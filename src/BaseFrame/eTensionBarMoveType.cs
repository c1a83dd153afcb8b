/*
 * Up is 1 and Down is -1, so the int value carries the sign.
 */
namespace BaseFrame
{
	public enum eTensionBarMoveType
	{
		Up = 1,
		Down = -1
	}
}
