/*
 * Tests the in-game shop against a live local server process on a freshly made account, the way a
 * player would use it: pressing buttons, opening item-info popups and calling the view models'
 * purchase methods, then checking balances, bag contents and what the UI shows. xUnit builds a new
 * instance for each test, so every test gets its own server, account and starting balances from
 * the constructor. The helpers Click, Run and OpenShop pump the player loop after each action, so
 * server replies have arrived before the next assertion reads counts or text. The grade shop job
 * test instead replays a command file through the Player process using StartTests.Play.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop (jobs 34-40) of a new account on the server's stand-in, bought from as the Player does:
// the buttons, and the methods the missing scene wires to buttons.
public class ShopJobTests : GameScene, IDisposable
{
    /// <summary>
    /// Holds the Resources root path found at construction; Dispose puts it back.
    /// </summary>
    private readonly string _resources;
    private readonly Process _server;
    /// <summary>
    /// Balances read right after the account is filled. Every cost and gain below is checked as a
    /// difference from these.
    /// </summary>
    private readonly int _coin, _coral, _pearl, _hook;

    public ShopJobTests()
    {
        // The root path is saved before StartServer runs because the test overwrites
        // Resources.RootPath during teardown and may rely on it being changed here.
        _resources = Resources.RootPath;
        _server = OptionsJobTests.StartServer();
        NewAccount();
        FillPlayer();
        // The lobby request loads the server's player into PlayerViewModel. Without it, Have would
        // read balances from before FillPlayer ran.
        LobbyService.Spawn().Request(false).OnSuccess(res => GameIoc.PlayerViewModel.UpdatePlayer(res.player));
        PlayerLoop.RunUntilIdle(5f);
        _coin = Have(BF_Enum.eConsumeItem.Coin);
        _coral = Have(BF_Enum.eConsumeItem.Coral);
        _pearl = Have(BF_Enum.eConsumeItem.Pearl);
        _hook = Have(BF_Enum.eConsumeItem.Hook);
        // The largest spends below need these amounts: 2800 coins is 300 plus 2500, the two item
        // buys, and 90 coral is three supply boxes at the listed price of 30.
        Assert.True(_coin >= 2800 && _coral >= 90);
    }

    void IDisposable.Dispose()
    {
        // The server is killed before the path is restored and before the scene's own Dispose
        // runs, so no late reply can arrive mid-teardown.
        _server.Kill();
        _server.Dispose();
        Resources.RootPath = _resources;
        // IDisposable.Dispose is implemented explicitly, so this unqualified call binds to the
        // Dispose member provided by the base scene.
        Dispose();
    }

    static int Have(BF_Enum.eConsumeItem currency) => GameIoc.PlayerViewModel.GetConsumeItemCount(currency);

    static void Click(Component root, string path)
    {
        // onClick.Invoke fires the listeners even when the Button is not interactable. Tests that
        // check a disabled button therefore read interactable themselves.
        root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        PlayerLoop.RunUntilIdle(5f);
    }

    static string TextAt(Component root, string path) => root.transform.Find(path).GetComponent<Text>().text;

    static List<Transform> Cells(Component root, string list)
    {
        Transform content = root.transform.Find(list + "/content");
        // Only active children are counted, so inactive cells left in the content object do not
        // show up as rows.
        return Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(x => x.gameObject.activeSelf).ToList();
    }

    /// <summary>
    /// Callers treat a null result as the popup not being shown; see the ?. calls and Assert.Null.
    /// </summary>
    static T Popup<T>(ePopupUi popup) where T : class => FlowNavigationHelper.GetPopupViewController<T>(popup);

    static void Run(Action action)
    {
        action();
        PlayerLoop.RunUntilIdle(5f);
    }

    /// <summary>What the lobby's shop button does: the shop's state from the server, then the page.</summary>
    static Shop_Ui OpenShop()
    {
        WaitForResponse wait = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
        PlayerLoop.RunUntilIdle(5f);
        // The page is pushed only after the shop info request succeeds, so the lists are built
        // from server data.
        Assert.True(wait.IsSuccess());
        return FlowNavigationHelper.PushPage<Shop_Ui>(ePageUi.Shop_Ui, FlowNavigationHelper.SpawnParam());
    }

    /// <summary>A row's info button, then the buy of the item info it opens.</summary>
    static void Buy(Shop_Ui shop, string group, int cell)
    {
        Click(shop, group + "/List/content/Cell" + cell + "/_infoButton");
        Run(() => BuyButtons().OnBtnBuy());
        // The purchase result popup is confirmed only if it appeared; a refused buy leaves it
        // null, and the helper then does nothing.
        Popup<Popup_Lobby>(ePopupUi.Popup_Lobby)?.OnBtnOk();
    }

    static CommonItemInfo_Buttons_Shop BuyButtons() =>
        Popup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo).transform.Find("Buttons/Shop").GetComponent<CommonItemInfo_Buttons_Shop>();

    [Fact]
    public void ShopListsEachKindOnItsTabsWithPricesLimitsAndTierLocks()
    {
        Shop_Ui shop = OpenShop();
        Click(shop, "ItemShop");
        List<Transform> items = Cells(shop, "ItemGroup/List");
        // Tab 0 of the item shop lists four rows in this price order. Cells 0 and 1 are the 300
        // and 2500 items that a later test buys.
        Assert.Equal(new[] { "300", "2500", "10", "1000" }, items.Select(x => TextAt(x, "Price/Amount")));
        Assert.Equal(BF_Localization.Instance.GetText("tb_Shop_name_1001", eTextCategory.tb_Shop), TextAt(items[0], "textName"));

        shop.OnBtnSetListType(1);
        Transform locked = Cells(shop, "ItemGroup/List").Single();
        Assert.Equal("T2", TextAt(locked, "textTier"));
        // The single T2 row on list 1 is locked for a new account: its info button cannot be
        // pressed.
        Assert.False(locked.Find("_infoButton").GetComponent<Button>().interactable);

        Click(shop, "Currency");
        Assert.False(shop.transform.Find("ItemGroup").gameObject.activeSelf);
        shop.OnBtnSetListType(2);
        // On a new account, every currency offer on list 2 shows its purchase limit as none used
        // out of one.
        Assert.All(Cells(shop, "CurrencyGroup/List"), x => Assert.EndsWith(" 0 / 1", TextAt(x, "bgLimit/textLimitCnt")));

        Click(shop, "Partner");
        Assert.Equal("10", TextAt(Cells(shop, "PartnerGroup/List").Single(), "textAddExp"));
        Click(shop, "Package");
        Assert.Equal("30", TextAt(Cells(shop, "PackageGroup/List").Single(), "Price/Amount"));
    }

    [Fact]
    public void CoralBuysCoinsAndHooksWhileTheStoreLeavesACashPackUnpaid()
    {
        Shop_Ui shop = OpenShop();
        Click(shop, "Currency");
        shop.OnBtnSetListType(1);
        Buy(shop, "CurrencyGroup", 0);
        Buy(shop, "CurrencyGroup", 1);
        Assert.Equal(_coin + 1000, Have(BF_Enum.eConsumeItem.Coin));
        Assert.Equal(_hook + 5, Have(BF_Enum.eConsumeItem.Hook));
        // Two coral buys, cells 0 and 1 of list 1, cost 15 coral in total and give 1000 coins and
        // 5 hooks.
        Assert.Equal(_coral - 15, Have(BF_Enum.eConsumeItem.Coral));

        bool bought = false, failed = false;
        // Product 6002 goes through the store path. It calls the failure callback, not the success
        // one, and no coral is spent.
        Run(() => GameIoc.ViewModel.GetInstance<ShopViewModel>().PurchaseCurrencyShop(tb_ProductList.Manager.GetItemByIndex(6002), () => bought = true, () => failed = true));
        Assert.True(failed);
        Assert.False(bought);
        Assert.Equal(_coral - 15, Have(BF_Enum.eConsumeItem.Coral));
    }

    [Fact]
    public void BoughtItemsLandInTheBagAndTooFewCoinsStopTheBuy()
    {
        Shop_Ui shop = OpenShop();
        Click(shop, "ItemShop");
        int rods = GameIoc.InventoryViewModel.GetItemCount(1101, 1), lines = GameIoc.InventoryViewModel.GetItemCount(2101, 2);
        Buy(shop, "ItemGroup", 0);
        Buy(shop, "ItemGroup", 1);
        Assert.Equal(rods + 1, GameIoc.InventoryViewModel.GetItemCount(1101, 1));
        Assert.Equal(lines + 1, GameIoc.InventoryViewModel.GetItemCount(2101, 2));
        // 300 + 2500 = 2800 coins, matching the first two prices on the list.
        Assert.Equal(_coin - 2800, Have(BF_Enum.eConsumeItem.Coin));

        Click(shop, "ItemGroup/List/content/Cell0/_infoButton");
        CommonItemInfo_Buttons_Shop buttons = BuyButtons();
        // After spending 2800 coins, the buy button of the 300-coin item is disabled. Calling
        // OnBtnBuy directly anyway changes nothing and shows no result popup.
        Assert.False(buttons.Buttons["Button_Buy"].interactable);
        Run(() => buttons.OnBtnBuy());
        Assert.Equal(_coin - 2800, Have(BF_Enum.eConsumeItem.Coin));
        Assert.Equal(rods + 1, GameIoc.InventoryViewModel.GetItemCount(1101, 1));
        Assert.Null(Popup<Popup_Lobby>(ePopupUi.Popup_Lobby));
    }

    [Fact]
    public void PartnerTreatsAreBoughtIntoThePartnerBag()
    {
        Shop_Ui shop = OpenShop();
        Click(shop, "Partner");
        Buy(shop, "PartnerGroup", 0);
        Buy(shop, "PartnerGroup", 0);
        Assert.Equal(10, GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(10101, 38));
        // Two buys of the same partner cell cost 400 coins in total, 200 each.
        Assert.Equal(_coin - 400, Have(BF_Enum.eConsumeItem.Coin));
    }

    [Fact]
    public void SupplyBoxesArePreviewedAndBoughtUntilTheCoralRunsOut()
    {
        Shop_Ui shop = OpenShop();
        Click(shop, "Package");
        // Four attempts at 30 coral each: the constructor guarantees at least 90 coral, and the
        // assertions below expect the fourth attempt to add no box.
        for (int i = 0; i < 4; i++)
        {
            Click(shop, "PackageGroup/List/content/Cell0/_infoButton");
            var info = Popup<Popup_SupplyBoxInfo>(ePopupUi.Popup_SupplyBoxInfo);
            // The preview lists one row for each drop-table entry of reward group 5801.
            Assert.Equal(tb_ItemDrop.Objects.Count(x => x.RewardGroupType == 5801), Cells(info, "_scrollRect").Count);
            Click(info, "Shop/_purchaseButton");
            Popup<Popup_Lobby>(ePopupUi.Popup_Lobby)?.OnBtnOk();
        }
        Assert.Equal(_coral - 90, Have(BF_Enum.eConsumeItem.Coral));
        Assert.Equal(3, GameIoc.SupplyBoxViewModel.GetHaveSupplyBoxAll().Single(x => x.ShopItemIndex == 5801).Count);
        // The box info popup stays open after a purchase, so the loop can click again without
        // reopening it from scratch.
        Assert.NotNull(Popup<Popup_SupplyBoxInfo>(ePopupUi.Popup_SupplyBoxInfo));

        Click(Popup<Popup_SupplyBoxInfo>(ePopupUi.Popup_SupplyBoxInfo), "_closeButton");
        // List 1's first package, index 5802, is clicked without confirming a popup, and no box of
        // that index is in the bag afterwards.
        shop.OnBtnSetListType(1);
        Click(shop, "PackageGroup/List/content/Cell0/_infoButton");
        Click(Popup<Popup_SupplyBoxInfo>(ePopupUi.Popup_SupplyBoxInfo), "Shop/_purchaseButton");
        Assert.DoesNotContain(GameIoc.SupplyBoxViewModel.GetHaveSupplyBoxAll(), x => x.ShopItemIndex == 5802);
    }

    [Fact]
    public void DailyPackagesShowTheirStorePricesAndStayOpenWhenUnpaid()
    {
        OpenShop();
        var daily = FlowNavigationHelper.PushPopup<ShopDailyViewController>(ePopupUi.Popup_Shop_Daily);
        // The daily popup shows its two prices as the texts "1" and "3".
        Assert.Equal("1", Part<Text>(daily, "purchaseText1").text);
        Assert.Equal("3", Part<Text>(daily, "purchaseText2").text);

        Click(daily, "purchaseBtn1");
        Click(daily, "purchaseBtn2");
        Assert.Empty(GameIoc.ViewModel.GetInstance<ShopViewModel>().DailyPackageList);
        // An unpaid daily purchase leaves the package list empty and keeps both buttons pressable.
        Assert.True(Part<Button>(daily, "purchaseBtn1").interactable);
        Assert.True(Part<Button>(daily, "purchaseBtn2").interactable);
    }

    [Fact]
    public void Job40_TheGradeShopOpensOnTheDaysStock()
    {
        // Level 10 makes Play raise the saved player's level before the job runs, and output is
        // kept only from the first grade shop show command on.
        string output = StartTests.Play("shop-40.txt", null, 10);
        string shop = StartTests.After(output, "show FlowNavigation/Popup/Popup_GradeShop");
        Assert.Contains("Cell2", shop);
        Assert.Contains("_refreshCountLabel: \"(5/5)\"", shop);
        Assert.Matches("_remainingTimeLabel: \"[0-9]{2}:[0-9]{2}\"", shop);
        Assert.Contains("textPearl: \"480\"", StartTests.After(output, "show BF_UiManager/topInfo/textPearl"));
        // The rod comes by mail; once received, the bag lists it beside the two it had.
        Assert.Contains("_itemNameText: \"중급 낚싯대 x1\"", StartTests.After(output, "show \"FlowNavigation/Page/Mail_Ui"));
        Assert.Contains("InventoryListUnit_3\n      Slot0\n        textReinforceCount: \"\"\n        textDurability: \"200/200\"\n        textName: \"중급 낚싯대\"", StartTests.After(output, "show FlowNavigation/Page/Inventory_Ui/scroll"));
    }

    [Fact]
    public void GradeShopRefreshesForCoinsAndSellsEachOfferOnceToAHighEnoughGrade()
    {
        var grade = FlowNavigationHelper.PushPopup<GradeShopViewController>(ePopupUi.Popup_GradeShop);
        Assert.Empty(Cells(grade, "_scrollRect"));
        Click(grade, "_refreshButton");
        Click(Popup<Popup_ConfirmConsumption>(ePopupUi.Popup_ConfirmConsumption), "_okButton");
        // A fixed number of frames is run, rather than waiting for idle, so the refreshed cells
        // have time to be built.
        PlayerLoop.RunFrames(40);
        Assert.Equal(3, Cells(grade, "_scrollRect").Count);
        // One refresh out of five is used, and it cost 100 coins.
        Assert.Equal("(4/5)", Part<Text>(grade, "_refreshCountLabel").text);
        Assert.DoesNotContain("-", Part<Text>(grade, "_remainingTimeLabel").text);
        Assert.Equal(_coin - 100, Have(BF_Enum.eConsumeItem.Coin));

        var vm = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();
        Click(grade, "_scrollRect/content/Cell0/_infoButton");
        Run(() => BuyButtons().OnBtnBuy());
        // Buying cell 0 spends 20 pearls and marks that offer sold out.
        Assert.True(vm.GradeItems[0].is_soldout);
        Assert.Equal(_pearl - 20, Have(BF_Enum.eConsumeItem.Pearl));

        Popup<Popup_Lobby>(ePopupUi.Popup_Lobby).OnBtnOk();
        // A second buy of the sold-out cell 0 and a buy of cell 2 are both refused without cost or
        // popup, and cell 2 stays unsold.
        Click(grade, "_scrollRect/content/Cell0/_infoButton");
        Run(() => BuyButtons().OnBtnBuy());
        Click(grade, "_scrollRect/content/Cell2/_infoButton");
        Run(() => BuyButtons().OnBtnBuy());
        Assert.Equal(_pearl - 20, Have(BF_Enum.eConsumeItem.Pearl));
        Assert.False(vm.GradeItems[2].is_soldout);
        Assert.Null(Popup<Popup_Lobby>(ePopupUi.Popup_Lobby));
    }

    [Fact]
    public void GradeShopRefreshesAtMostItsDailyCount()
    {
        var vm = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();
        for (int i = 0; i < BF_Define.GRADE_SHOP_REFRESH_MAX; i++)
            Run(() => vm.RequestRefresh());
        Assert.Equal(0, vm.RefreshRemainingCount.Value);
        int keys = vm.GradeItems[0].gs_purchase_key;

        bool refused = false;
        Run(() => vm.RequestRefresh().OnErrorContinueWith(() => refused = true));
        Assert.True(refused);
        // The refused extra refresh keeps the same offers, shown by the unchanged purchase key of
        // the first item.
        Assert.Equal(keys, vm.GradeItems[0].gs_purchase_key);
        // Only the allowed refreshes are charged: at a maximum of 5 and 100 coins each, that is
        // 500 coins.
        Assert.Equal(_coin - BF_Define.GRADE_SHOP_REFRESH_MAX * vm.CurrencyAmount, Have(BF_Enum.eConsumeItem.Coin));
    }
}
