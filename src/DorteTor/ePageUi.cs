/*
 * Page UI ids in order, Title_Ui 0 through Collection_Ui 11.
 */
namespace DorteTor
{
	public enum ePageUi
	{
		Title_Ui,
		Lobby_Ui,
		InGame_Ui,
		FishTank_Ui,
		Inventory_Ui,
		Shop_Ui,
		Mail_Ui,
		MasterCup_Ui,
		Partner_Ui,
		Ranking_Ui,
		SelectMap_Ui,
		Collection_Ui
	}
}
