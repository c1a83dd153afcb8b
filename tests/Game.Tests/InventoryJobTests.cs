/*
 * Runs the bag jobs 41 to 49 through StartTests.Play, each from the lobby's tackle button, and
 * checks the output for exact view lines. InventoryRuleTests then rebuilds the same rules on
 * GameScene's clean state with the inventory and player view models and pushed popups. Have adds
 * an item to the view model and returns the held ItemInfo. Popup pushes a popup with that item
 * under item_info, and Label reads a label's text by name. Coins, pearls and counts in the job
 * asserts are the figures that job's script reaches, so changing a price in the tables moves
 * several of them.
 */
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Model;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bag and its items (jobs 41-49), each run as the Player types it (Jobs/inventory-NN.txt)
// against the server's stand-in on a new account.
public class InventoryJobTests
{
    /// <summary>The Player's output from the job's first command on.</summary>
    static string Run(int job, int level = 1) => StartTests.Play("inventory-" + job + ".txt", "click FlowNavigation/Page/Lobby_Ui/_tackleButton", level);

    /// <summary>
    /// Every job starts from the tackle button. Only job 49 passes a level, namely 4.
    /// </summary>
    [Fact]
    public void Job41_TheBagShowsEquippedSlotsCapacityAndTabs()
    {
        string output = Run(41);
        Assert.Contains("Text_Durability_1: \"<color=#FFFFFF>100</color>/100\"", output);
        // On the job's account the bag holds 15 of 30 slots, and trading is not yet possible.
        Assert.Contains("Text_TotalItemCount: \"15/30\"", output);
        Assert.Contains("not interactable: FlowNavigation/Page/Inventory_Ui/Button_TradeItem", output);
        Assert.Contains("textDurability: \"198/200\"", output);
        Assert.Contains("textStackMaterial: \"10\"\n        textNameMaterial: \"강화석\"", output);
        Assert.Contains("textName: \"중급 루어\"", output);
    }

    [Fact]
    public void Job42_QuickEquipWearsTheBetterGear()
    {
        string output = Run(42);
        Assert.Contains("textName: \"중급 릴\"", output);
        Assert.Contains("textAbilityName: \"공격력\"\n      textAbilityBefore: \"10\"\n      textAbilityAfter: \"20\"", output);
        Assert.Contains("textAbilityBefore: \"50\"\n      textAbilityAfter: \"100\"", output);
        Assert.Contains("textAbilityName: \"탄성\"\n      textAbilityBefore: \"5%\"\n      textAbilityAfter: \"10%\"", output);
        // After quick equip, the last bag dump lists the mid-tier rod before the beginner rod,
        // which IndexOf positions check.
        string list = output.Substring(output.LastIndexOf("> show FlowNavigation/Page/Inventory_Ui/scroll"));
        Assert.True(list.IndexOf("중급 낚싯대") < list.IndexOf("초급 낚싯대"));
    }

    [Fact]
    public void Job43_ItemInfoComparesWithTheWornRodAndLeadsToTheStage()
    {
        string output = Run(43);
        // The shortcut button is hidden for gear but shown for the clam's info, which leads on to
        // the stage map.
        Assert.Contains("not active: FlowNavigation/Popup/Popup_CommonItemInfo/Buttons/Normal/btnShortCut", output);
        Assert.Contains("textAbility: \"20 <color=#00ff00>(+10)</color>\"", output);
        Assert.Contains("Text_ItemName: \"호수의 조개\"", output);
        Assert.Contains("btnShortCut: [button]", output);
        Assert.Contains("SelectMap_Ui\n  _textStageName: \"호수\"", output);
    }

    [Fact]
    public void Job44_TheSpareRodIsEquippedAndTakenOff()
    {
        string output = Run(44);
        Assert.Contains("btnUnEquip: [button]", output);
        Assert.Contains("Text_Durability_1: \"<color=#FFFFFF>200</color>/200\"", output);
        // Text_Durability_1 shows 200/200 while the spare rod is worn and is empty after it is
        // taken off. Selling is refused while an item is worn.
        Assert.Contains("Text_Durability_1: \"\"", output);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_CommonItemInfo/Buttons/Inventory/btnSell", output);
    }

    [Fact]
    public void Job45_TheWornRodAndTwoStonesAreSold()
    {
        string output = Run(45);
        // The worn rod sells for 60, then two stones for 40 more: 3,560 + 40 = 3,600. The stones
        // drop from 10 to 8, and the bag from 15 to 14 items, since only the rod left a slot.
        Assert.Contains("Text_Price: \"60\"", output);
        Assert.Contains("textInfoCenter: \"판매했습니다.\"", output);
        Assert.Contains("textCoin: \"3,560\"", output);
        Assert.Contains("Text_Count: \"2\"", output);
        Assert.Contains("textCoin: \"3,600\"", output);
        Assert.Contains("textStackMaterial: \"8\"", output);
        Assert.Contains("Text_TotalItemCount: \"14/30\"", output);
    }

    [Fact]
    public void Job46_TheWornRodIsRepairedForItsMissingPoints()
    {
        string output = Run(46);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_CommonItemInfo/Buttons/Inventory/btnRepair", output);
        // Repairing from 198/200 costs 40. At 20 coins a missing point, 2 points make 40, and the
        // rule test below has 10 points make 200.
        Assert.Contains("Text_ItemDurability0: \"198/200\"", output);
        Assert.Contains("Text_Price: \"40\"", output);
        Assert.Contains("textInfoCenter: \"수리했습니다.\"", output);
        Assert.Contains("textCoin: \"3,460\"", output);
        Assert.Contains("InventoryListUnit_2\n  Slot0\n    textReinforceCount: \"\"\n    textDurability: \"200/200\"", output);
    }

    [Fact]
    public void Job47_TheRodIsReinforcedWithStoneCoralAndCoupon()
    {
        string output = Run(47);
        // The stone tab shows the table's 85%, and reinforcing is refused until its cost is met.
        // The coupon tab shows 100%, and 100 coins are paid.
        Assert.Contains("Text_SuccessRateInfo: \"성공 확률 85%\"", output);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_ItemReinforce/btnReinforce", output);
        Assert.Contains("Text_SuccessRateInfo: \"성공 확률 100%\"", output);
        Assert.Contains("textPriceCoin: \"100\"", output);
        Assert.Contains("textCoin: \"3,400\"", output);
        // The stone and the coral may miss; the coupon raises the level surely.
        int before = output.LastIndexOf("Text_ItemReinforce: ");
        string[] last = output.Substring(before).Split('\n');
        int level = int.Parse(last[0].Split('"')[1].TrimStart('+').PadLeft(1, '0'));
        Assert.Equal("  Text_NewItemReinforce: \"+" + (level + 1) + "\"", last[1]);
        Assert.Contains("Text_Reinforce_1: \"+" + (level + 1) + "\"", output);
        // The stone spent is a reinforce stone, not one of partner fishing's instant finish tickets.
        string bag = StartTests.After(output, "show FlowNavigation/Page/Inventory_Ui/scroll");
        // The instant finish tickets stay at 10 while the reinforce stones fall from 10 to 9.
        Assert.Contains("textStackMaterial: \"10\"\n        textNameMaterial: \"즉시 완료권\"", bag);
        Assert.Contains("textStackMaterial: \"9\"\n        textNameMaterial: \"강화석\"", bag);
    }

    [Fact]
    public void Job48_EachMoreSlotsCostsMore()
    {
        string output = Run(48);
        // Each purchase adds 10 slots and costs 100 more than the last: 100 for 40 slots, 200 for
        // 50, then 300. At that point the ok button is refused and 200 pearls remain.
        Assert.Contains("Text_Cost: \"100\"", output);
        Assert.Contains("Text_TotalItemCount: \"15/40\"", output);
        Assert.Contains("Text_Cost: \"200\"", output);
        Assert.Contains("Text_TotalItemCount: \"15/50\"", output);
        Assert.Contains("Text_Cost: \"300\"", output);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_InventorySlotBuy/Button_Ok", output);
        Assert.Contains("textPearl: \"200\"", output);
    }

    [Fact]
    public void Job49_TheSpareRodAndStonesAreTradedForTheExpertRod()
    {
        // Level 4 is passed for the trade. Button_Trade is refused at some point before the trade.
        string output = Run(49, 4);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_ItemTrade/tradeBtnInfo/Button_Trade", output);
        // The needs read "have/need": one mid-tier rod of one and 10 stones of 3 before, then 0/1
        // and 7/3 after (10 − 3 = 7). The result popup names the expert rod.
        Assert.Contains("textNeedItems: \"중급 낚싯대 1/1\\n강화석 10/3\"", output);
        Assert.Contains("Popup_ItemTradeResult\n  textItemName: \"고급 낚싯대\"", output);
        Assert.Contains("textNeedItems: \"중급 낚싯대 0/1\\n강화석 7/3\"", output);
        Assert.Contains("textHaveCount: \"1\"", output);
        Assert.Contains("Text_Sort: \"희귀\"", output);
        Assert.Contains("Text_TradeCost: \"300\"", output);
        // The last check only needs some requirement to read 0 of 3 after the trade.
        Assert.Contains(" 0/3\"", output);
    }
}

// The rules the bag's jobs rest on, on the game's own views and view model.
public class InventoryRuleTests : GameScene
{
    /// <summary>
    /// The item's type comes from the item table, so a caller only passes the table index. If no
    /// held entry carries the given uid, as with stacked items, the first held entry of that index
    /// is returned instead.
    /// </summary>
    static ItemInfo Have(int uid, int itemIndex, int durability = 100, bool equip = false, int count = 1)
    {
        var item = new Item { idx = uid, item_idx = itemIndex, item_type = DorteTor.Data.TableData.Instance.GetItem(itemIndex).ItemType, count = count, durability = durability, is_equip = equip };
        GameIoc.InventoryViewModel.UpdateItem(item);
        return GameIoc.InventoryViewModel.GetHaveItemList(itemIndex).Find(x => x.itemUId == uid) ?? GameIoc.InventoryViewModel.GetHaveItemList(itemIndex)[0];
    }

    /// <summary>
    /// A popup is always pushed with its item under item_info.
    /// </summary>
    static T Popup<T>(ePopupUi popup, ItemInfo item) where T : ViewController
    {
        Parameters param = FlowNavigationHelper.SpawnParam();
        param["item_info"] = item;
        return FlowNavigationHelper.PushPopup<T>(popup, param);
    }

    /// <summary>
    /// Reads a label through the view's Labels map by field name.
    /// </summary>
    static string Label(IBaseUi view, string name) => view.Labels[name].text;

    [Fact]
    public void ANewItemMarksItsTabUntilItsCellIsSeen()
    {
        // FillPlayer's four worn items plus this one make 5 of the 50 slots. The Get event is what
        // marks the item as new, lighting tab 1's icon and not tab 0's.
        FillPlayer();
        GameIoc.InventoryViewModel.UpdateItems(new List<Item> { new Item { idx = 11, item_idx = 2102, item_type = 2, count = 1, durability = 200 } }, (int)InventoryEvent.Get);
        var bag = FlowNavigationHelper.PushPage<Inventory_Ui>(ePageUi.Inventory_Ui);
        // The popup layer is popped before the page's labels are read.
        FlowNavigationHelper.Pop(FlowNavigation.UiLayer.Popup);
        Assert.Equal("5/50", bag.Labels["Text_TotalItemCount"].text);
        Assert.True(bag.Sprites["Icon_new_1"].gameObject.activeSelf);
        Assert.False(bag.Sprites["Icon_new_0"].gameObject.activeSelf);

        // Switching to tab 1 alone does not clear the mark. It clears only once the second cell is
        // selected and its popup popped.
        bag.OnBtnSetListType(1);
        Transform cells = Part<LoopHorizontalScrollRect>(bag, "scroll").content;
        Assert.Equal(2, cells.childCount);
        Assert.True(bag.Sprites["Icon_new_1"].gameObject.activeSelf);
        cells.Find("InventoryListUnit_1").GetComponent<InventoryListUnit>().OnBtnSelect();
        FlowNavigationHelper.Pop(FlowNavigation.UiLayer.Popup);
        Assert.False(bag.Sprites["Icon_new_1"].gameObject.activeSelf);
    }

    [Fact]
    public void QuickEquipOffersOnlyUsableBetterGear()
    {
        FillPlayer();
        InventoryViewModel bag = GameIoc.InventoryViewModel;
        // With only FillPlayer's fresh beginner gear there is nothing better to offer.
        Assert.Null(bag.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Rod));

        // A better rod at durability 0 is not offered.
        Have(11, 1102, durability: 0);
        Assert.Null(bag.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Rod));

        // With two better rods of durability 5, the higher 1103 is chosen. Line gets nothing. Once
        // 1103 is worn, no rod is offered, and the middle rod stays unequipped.
        ItemInfo middle = Have(12, 1102, durability: 5);
        ItemInfo expert = Have(13, 1103, durability: 5);
        Assert.Same(expert, bag.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Rod));
        Assert.Null(bag.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Line));
        bag.SetEquipItem((int)BF_Enum.eItemType.Rod, expert.itemUId);
        Assert.Null(bag.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Rod));
        Assert.False(middle.isEquipment);
    }

    [Fact]
    public void ComparedAbilitiesShowTheDifferenceToTheWornGear()
    {
        InventoryViewModel bag = GameIoc.InventoryViewModel;
        int atk = (int)BF_Enum.eAbilityType.Atk;
        // The first value is shown and the difference to the worn value follows, green for a gain
        // and red for a loss. Equal values show no difference. The rate ability is drawn as
        // percent, so 0.04 against 0.02 becomes 4% with +2%.
        Assert.Equal("20 <color=#00ff00>(+10)</color>", bag.GetEquipItemAbilityCompareString(atk, 20f, 10f));
        Assert.Equal("10 <color=#ff0000>(-10)</color>", bag.GetEquipItemAbilityCompareString(atk, 10f, 20f));
        Assert.Equal("10", bag.GetEquipItemAbilityCompareString(atk, 10f, 10f));
        Assert.Equal("4% <color=#00ff00>(+2%)</color>", bag.GetEquipItemAbilityCompareString((int)BF_Enum.eAbilityType.CriRate, 0.04f, 0.02f));
    }

    [Fact]
    public void SellingPricesWearAndCountsStacksUpToWhatIsHeld()
    {
        FillPlayer();
        // A 1102 rod at 198 durability sells for 60, the same figure job 45 shows.
        var worn = Popup<Popup_ItemSell>(ePopupUi.Popup_ItemSell, Have(11, 1102, durability: 198));
        Assert.Equal("60", Label(worn, "Text_Price"));
        FlowNavigationHelper.Pop(worn);

        // Two stones held at 20 each. Minus at one stays at 20, two pluses stop at the 2 held for
        // 40, and max sets the count to 2.
        var stones = Popup<Popup_ItemSell>(ePopupUi.Popup_ItemSell, Have(12, 5601, count: 2));
        Assert.Equal("20", Label(stones, "Text_Price"));
        stones.ButtonMinusStack();
        Assert.Equal("20", Label(stones, "Text_Price"));
        stones.ButtonPlusStack();
        stones.ButtonPlusStack();
        Assert.Equal("40", Label(stones, "Text_Price"));
        stones.ButtonMaxStack();
        Assert.Equal("2", Part<Text>(stones, "_CntText").text);
    }

    [Fact]
    public void RepairCostsTheMissingPoints()
    {
        FillPlayer();
        bool confirmed = false;
        Parameters param = FlowNavigationHelper.SpawnParam();
        // The 190/200 rod needs 10 points, costing 200. Ok runs the did_ok callback and closes the
        // popup.
        param["item_info"] = Have(11, 1102, durability: 190);
        param["from_ingame"] = false;
        param["did_ok"] = (System.Action)(() => confirmed = true);
        var repair = FlowNavigationHelper.PushPopup<Popup_ItemRepair>(ePopupUi.Popup_ItemRepair, param);
        Assert.Equal("190/200", Label(repair, "Text_ItemDurability0"));
        Assert.Equal("200/200", Label(repair, "Text_ItemDurability1"));
        Assert.Equal("200", Label(repair, "Text_Price"));
        repair.OnBtnOk();
        Assert.True(confirmed);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_ItemRepair));
    }

    [Fact]
    public void ReinforceShowsTheTableRateTheCouponsSureRateAndWantsCoral()
    {
        FillPlayer();
        // The rod is FillPlayer's worn beginner rod, and one coupon 5602 is added. No stones are
        // held, so tab 0 shows 85% but stays refused.
        ItemInfo rod = GameIoc.InventoryViewModel.GetEquipItemByType((int)BF_Enum.eItemType.Rod);
        Have(20, 5602, count: 1);
        var reinforce = Popup<Popup_ItemReinforce>(ePopupUi.Popup_ItemReinforce, rod);
        reinforce.OnBtnTab(0);
        Assert.EndsWith(" 85%", Label(reinforce, "Text_SuccessRateInfo"));
        Button ok = Part<Button>(reinforce, "btnReinforce");
        Assert.False(ok.interactable);

        // The coral tab is refused while FillPlayer's player has no coral set, and allowed once
        // coral 10 is given and the tab is opened again.
        reinforce.OnBtnTab(1);
        Assert.False(ok.interactable);
        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, coin = 1000, coral = 10, bag_size = 50 });
        reinforce.OnBtnTab(1);
        Assert.True(ok.interactable);

        // The coupon tab becomes allowed only after the first coupon cell is selected, and then
        // shows 100%.
        reinforce.OnBtnTab(2);
        Assert.False(ok.interactable);
        Part<ItemReinforceNeedCouponListUnit[]>(Part<ItemReinforceCostType_Coupon>(reinforce, "itemReinforceCostType_Coupon"), "itemReinforceNeedCouponListUnit")[0].OnBtnSelect();
        Assert.True(ok.interactable);
        Assert.EndsWith(" 100%", Label(reinforce, "Text_SuccessRateInfo"));
    }

    [Fact]
    public void AReinforceTheServerRefusesKeepsTheLevelAndTheCoupon()
    {
        FillPlayer();
        ItemInfo rod = GameIoc.InventoryViewModel.GetEquipItemByType((int)BF_Enum.eItemType.Rod);
        Have(20, 5602, count: 1);
        var reinforce = Popup<Popup_ItemReinforce>(ePopupUi.Popup_ItemReinforce, rod);
        reinforce.OnBtnTab(2);
        Part<ItemReinforceNeedCouponListUnit[]>(Part<ItemReinforceCostType_Coupon>(reinforce, "itemReinforceCostType_Coupon"), "itemReinforceNeedCouponListUnit")[0].OnBtnSelect();
        // The server answers the reinforce with code 1201. The rod stays at level 0, the one
        // coupon is still held, and no result popup opens.
        using (var server = new Server(new Dictionary<string, object> { ["/itemreinforce"] = new { code = 1201 } }))
        {
            reinforce.OnBtnOk();
            PlayerLoop.RunUntilIdle(5f);
            Assert.Contains("/itemreinforce", server.Paths);
        }
        Assert.Equal(0, rod.reinforceCount);
        Assert.Equal(1, GameIoc.InventoryViewModel.GetStackItemCount(5602));
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_ItemReinforceResult));
    }

    [Fact]
    public void TheSlotPriceRisesWithEachPurchaseAndStopsAtTheLast()
    {
        FillPlayer();
        PlayerData player = BF_DataManager.Instance.playerData;
        // With bag_count 1 the next slots cost 200, which the 250 pearls cover. With bag_count 2
        // they cost 300, and Button_Ok is refused.
        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, pearl = 250, bag_count = 1, bag_size = 40 });
        var buy = FlowNavigationHelper.PushPopup<Popup_InventorySlotBuy>(ePopupUi.Popup_InventorySlotBuy);
        Assert.Equal("200", Label(buy, "Text_Cost"));
        Assert.True(buy.Buttons["Button_Ok"].interactable);
        FlowNavigationHelper.Pop(buy);

        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, pearl = 250, bag_count = 2, bag_size = 50 });
        buy = FlowNavigationHelper.PushPopup<Popup_InventorySlotBuy>(ePopupUi.Popup_InventorySlotBuy);
        Assert.Equal("300", Label(buy, "Text_Cost"));
        Assert.False(buy.Buttons["Button_Ok"].interactable);

        // Adding slots stops at 80, and one more add leaves it at 80.
        while (!player.IsMaxInventorySlot())
            player.AddInventorySlotCount();
        Assert.Equal(80, player.GetInventorySlotCount());
        player.AddInventorySlotCount();
        Assert.Equal(80, player.GetInventorySlotCount());
    }

    [Fact]
    public void OnlyUnwornGearCountsForTrade()
    {
        FillPlayer();
        InventoryViewModel bag = GameIoc.InventoryViewModel;
        // The spare 1102 counts for trade while the worn 1102 does not, so removing the spare
        // leaves 0.
        ItemInfo spare = Have(11, 1102);
        Have(12, 1102, equip: true);
        Assert.Equal(1, bag.GetTradableHaveItemCount(BF_Enum.eItemType.Rod, 1102));
        bag.RemoveHaveItem(spare, 1);
        Assert.Equal(0, bag.GetTradableHaveItemCount(BF_Enum.eItemType.Rod, 1102));

        // Removing 3 from a stack of 5 leaves 2. Removing the last 2 by count removes the entry,
        // leaving no held list for 5601.
        Have(13, 5601, count: 5);
        bag.RemoveHaveItem(bag.GetHaveItemList(5601)[0], 3);
        Assert.Equal(2, bag.GetStackItemCount(5601));
        bag.RemoveStackItemCount(5601, 2);
        Assert.Empty(bag.GetHaveItemList(5601));
    }
}
