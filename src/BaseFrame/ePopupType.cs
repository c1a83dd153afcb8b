/*
 * ButtonType0 to ButtonType2 take 0 to 2, and ExitPopupType is 3.
 */
namespace BaseFrame
{
	public enum ePopupType
	{
		ButtonType0,
		ButtonType1,
		ButtonType2,
		ExitPopupType
	}
}
