/*
 * None is 0, then Game_Ui, Game_Button, Game_List_Button and Tutorial_Ui take 1 to 4.
 */
namespace BaseFrame
{
	public enum eTutorialObjectType
	{
		None,
		Game_Ui,
		Game_Button,
		Game_List_Button,
		Tutorial_Ui
	}
}
