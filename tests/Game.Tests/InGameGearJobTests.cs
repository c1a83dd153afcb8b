/*
 * Runs jobs 24 to 26 through StartTests.Play and checks the Player's text output with substring
 * asserts against exact view dumps. Each dump line is matched with its indentation and quoted
 * values, so any change to a field name, a label format or the order of a view's children breaks
 * these asserts. The nested Rules class skips the Player. It starts from GameScene's clean state
 * and drives the repair-all popup and the inventory view model directly.
 */
using System.Collections.Generic;
using BaseFrame;
using DorteTor;
using UnityEngine.UI;
using Xunit;

// The in-game gear panel, partner view and mission buttons (jobs 24-26), each run as the Player types it
// (Jobs/ingame-NN.txt) against the server's stand-in on a new account.
public class InGameGearJobTests
{
    /// <summary>The Player's output from the job's first command on.</summary>
    static string Run(int job, string first, int level = 1) => StartTests.Play("ingame-" + job + ".txt", first, level);

    [Fact]
    public void Job24_GearIsRepairedForCoinsTheCapsuleTakenOffAndChangeOpensTheBag()
    {
        // The gear job starts from the lobby's mail button, while jobs 25 and 26 start from the
        // fishing button.
        string output = Run(24, "click FlowNavigation/Page/Lobby_Ui/_mailButton");
        // Before any gear has worn down, repair all answers with the system popup's notice instead
        // of the repair offer.
        Assert.Contains("OnBtnRepairAll\n> show FlowNavigation/System/Popup\nPopup\n  btnBlindOk: [button]\n  textTitle: \"알림\"\n  textInfo: \"수리할 장비가 없습니다.\"", output);
        Assert.Contains("Text_Durability_5: \"x<color=#FFFFFF>10</color>\"\n> call FlowNavigation/Page/InGame_Ui OnBtnStartFishing", output);
        // After one cast the rod has lost a point, so the repair popup shows 99/100 before,
        // 100/100 after, and a price of 10.
        Assert.Contains("Text_ItemDurability0: \"99/100\"\n  Text_ItemDurability1: \"100/100\"\n  Text_ItemName: \"초급 낚싯대\"\n  Text_Price: \"10\"", output);
        Assert.Contains("textInfoCenter: \"수리했습니다.\"", output);
        // Coins read 3,490 after the first repair and 3,460 after the repair-all price of 30 is
        // paid (3,490 − 30 = 3,460). Contains does not check the order of the two.
        Assert.Contains("textCoin: \"3,490\"", output);
        Assert.Contains("textPrice: \"30\"", output);
        Assert.Contains("Text_Durability_2: \"<color=#FFFFFF>100</color>/100\"", output);
        Assert.Contains("textCoin: \"3,460\"", output);
        // Worn gear in the in-game panel offers both take-off and change. Taking the capsule off
        // leaves Text_Durability_5 empty.
        Assert.Contains("InGame\n    btnUnEquip: [button]\n    btnChange: [button]", output);
        Assert.Contains("OnBtnUnEquip\n> show FlowNavigation/Page/InGame_Ui/Text_Durability_5\nText_Durability_5: \"\"", output);
        // EndsWith pins the very last view the job shows: the bag that change opened, down to its
        // final item cell's level label.
        Assert.EndsWith("textName: \"중급 낚싯줄\"\n        textLevel: \"\"\n        textTier: \"T1\"\n        textAbility: \"\"\n        equipPlayerLevel: \"Lv.1\"\n", output);
    }

    [Fact]
    public void Job25_ThePartnerViewOpensTheCheersAndReturnsToTheReadyView()
    {
        string output = Run(25, "click FlowNavigation/Page/Lobby_Ui/_fishingButton");
        // Before the partner view opens, the start button is inactive and the partner controller
        // shows both its buttons. Once opened, the open button stays visible but is no longer
        // interactable.
        Assert.Contains("not active: FlowNavigation/Page/InGame_Ui/uiButtons_Ready/Button_Start\n> show FlowNavigation/Page/InGame_Ui/_partnerViewController\n_partnerViewController\n  _openButton: [button]\n  _returnButton: [button]", output);
        Assert.Contains("_partnerViewController\n  _openButton: [button, not interactable]\n>", output);
        Assert.Contains("_cheerItem001\n        _activationBtn: [button]\n        _levelText: \"Lv -\"", output);
        Assert.Contains("ButtonClose\n> show FlowNavigation/Page/InGame_Ui/_partnerViewController\n_partnerViewController\n  _openButton: [button]", output);
        // Only the text after the last in-game show is checked, so earlier dumps that still list
        // the partner controller do not count. In that last one, the ready view's start button is
        // back.
        string ready = output.Substring(output.LastIndexOf("> show FlowNavigation/Page/InGame_Ui"));
        Assert.DoesNotContain("_partnerViewController", ready);
        Assert.Contains("Button_Start: [button]", ready);
    }

    [Fact]
    public void Job26_TheStageMissionShowsItsProgressTheMissionPopupOpensAndTheCupRanks()
    {
        // This job passes player level 10 instead of the default 1.
        string output = Run(26, "click FlowNavigation/Page/Lobby_Ui/_fishingButton", 10);
        Assert.Contains("Text_Title: \"호수의 부탁\"\n  Text_Name: \"호수에서 3마리 낚기\"\n  Text_Info: \"호수의 물고기를 낚아 주세요.\"\n  Text_Progress: \"(0 / 3)\"", output);
        // OnBtnOk 2 is refused with a system notice, while OnBtnOk 1 closes into an empty System
        // layer.
        Assert.Contains("OnBtnOk 2\n> show FlowNavigation/System/Popup\nPopup\n  btnBlindOk: [button]\n  textTitle: \"알림\"\n  textInfo: \"아직 할 수 없습니다.\"", output);
        Assert.Contains("OnBtnOk 1\n> show FlowNavigation/System\nSystem\n>", output);
        Assert.Contains("txtTitle: \"호수의 부탁\"\n      txtName: \"호수에서 3마리 낚기\"\n      txtAchieveCount: \"0 / 3\"", output);
        Assert.Contains("textNickName: \"tempName1\"", output);
        Assert.Contains("OnBtnMasterCupRanking\n> show FlowNavigation/System\nSystem\n>", output);
        // The rank fields are read only from the ranking popup's show onward, so the same nickname
        // earlier in the output cannot satisfy this assert.
        Assert.Contains("_closeBtn: [button]\n  RankingText: \"4\"\n  LevelText: \"Lv 10\"\n  NickNameText: \"tempName1\"", StartTests.After(output, "show FlowNavigation/Popup/MasterCup_PopupRankingInfo"));
    }

    // The rules the gear panel rests on: repair all waits for enough coins; the worn list the in-game
    // slots hold follows the equip changes.
    public class Rules : GameScene
    {
        [Fact]
        public void RepairAllNeedsThePriceInCoinsAndTheWornListFollowsEquipChanges()
        {
            // FillPlayer gives 1000 coins, so the price 1000 leaves the repair button interactable
            // and 1001 does not.
            FillPlayer();
            List<ItemInfo> worn = GameIoc.InventoryViewModel.GetEquipItemList();
            foreach (int price in new[] { 1000, 1001 })
            {
                // Each pass pushes a fresh popup with the worn list, the price and a no-op confirm
                // callback. It then pops it, so the next pass pushes onto a clear popup layer.
                Parameters param = FlowNavigationHelper.SpawnParam();
                param["equip_item_list"] = worn;
                param["price"] = price;
                param["did_ok"] = (System.Action)(() => { });
                var popup = FlowNavigationHelper.PushPopup<Popup_ItemRepairAll>(ePopupUi.Popup_ItemRepairAll, param);
                Assert.Equal(price <= GameIoc.PlayerViewModel.GetCoin(), Part<Button>(popup, "btnRepair").interactable);
                FlowNavigationHelper.Pop(popup);
            }

            // The same list object returned by GetEquipItemList is checked after each change, so
            // the view model has to update that list in place for these asserts to pass.
            ItemInfo rod = worn.Find(x => x.itemType == (int)BF_Enum.eItemType.Rod);
            GameIoc.InventoryViewModel.SetUnEquipItem(rod.itemType, rod.itemUId);
            Assert.DoesNotContain(rod, worn);
            GameIoc.InventoryViewModel.SetEquipItem(rod.itemType, rod.itemUId);
            Assert.Contains(rod, worn);
        }
    }
}
