/*
 * Tests the fish tank page in two ways. The Job tests replay a Player script with StartTests.Play,
 * starting from a click on the lobby's fish tank button, and match the printed output. The other
 * tests fill the view models in-process, open the page or a popup with FlowNavigationHelper, call
 * its handlers and run PlayerLoop frames, with a Server giving fixed replies by path. xUnit builds
 * the class anew for each test, so the constructor clears the fish tank message subjects first.
 * Fish sets its dates relative to now, so growth follows from hoursAgo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BaseFrame;
using DorteTor;
using DorteTor.Service.Param;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The fish tank (jobs 50-55): each job as the Player types it (Jobs/fishtank-NN.txt) against the server's
// stand-in on a new account (three fish in the free tank: a grown crucian carp, a half-grown carp, a new
// trout), then the rules they rest on, on the page in-process.
public class FishTankJobTests : GameScene
{
    const string PAGE = "FlowNavigation/Page/FishTank_Ui";

    /// <summary>The Player's output from the job's first command on.</summary>
    static string Run(int job) => StartTests.Play("fishtank-" + job + ".txt", "click FlowNavigation/Page/Lobby_Ui/_fishTankButton");

    [Fact]
    public void Job50_TheTankShowsItsFishWithGrowthAndPriceTheBuffsAndLeadsBack()
    {
        string output = Run(50);
        Assert.Contains("textFishCount: \"3/5\"", output);
        Assert.Contains("textBuyCost: \"100\"", output);
        Assert.Contains("textFishTankBuff: \"물고기 성장 속도 10% 증가\"", output);
        // The grown crucian carp shows MAX in place of a remaining time, and a full bar.
        Assert.Contains("_remainTimeLabel: \"MAX\"\n  _nowGrowthPriceLabel: \"100\"\n  _fishGrowthBar: [slider 1]", output);
        // The half-grown carp: the \d wildcards let the remaining time fall anywhere from 11:50:00
        // to 11:59:59, since time passes between the account's creation and this output.
        Assert.Matches("_maxGrowthPriceLabel: \"200\"\n  _remainTimeLabel: \"11:5\\d:\\d\\d\"\n  _nowGrowthPriceLabel: \"150\"\n  _fishGrowthBar: \\[slider 0.5\\]", output);
        Assert.Contains("_explainText: \"<color=#808080ff>물고기 성장 속도 10% 증가</color>\\n\"", output);
        Assert.Contains("_enjoyButton\n> show BF_UiManager/topInfo\n> call", output);
        Assert.Contains("> show FlowNavigation/Page/Lobby_Ui/_fishTankButton\n_fishTankButton: [button]\n", output);
        // From the last click on the lobby's fish tank button on, the output must end with the
        // carp's detail; \r is removed so Windows line ends still match.
        Assert.Matches("_fishNameLabel: \"잉어\"\n  _maxGrowthPriceLabel: \"200\"\n  _remainTimeLabel: \"11:5\\d:\\d\\d\"\n  _nowGrowthPriceLabel: \"150\"\n  _fishGrowthBar: \\[slider 0.5\\]\n$",
            output.Substring(output.LastIndexOf("> click FlowNavigation/Page/Lobby_Ui/_fishTankButton")).Replace("\r", ""));
    }

    [Fact]
    public void Job51_TheRepresentMarkMovesToTheChosenTank()
    {
        string output = Run(51);
        // First tank0 is marked and tank1 is not, then the reverse once tank1 is chosen.
        Assert.Contains("tank0/RepresentOn\nRepresentOn\n> show " + PAGE + "/TankList/Content/tank1/RepresentOff\nRepresentOff", output);
        Assert.Contains("tank0/RepresentOff\nRepresentOff\n> show " + PAGE + "/TankList/Content/tank1/RepresentOn\nRepresentOn", output);
    }

    [Fact]
    public void Job52_ATankAndASlotAreBoughtAndTheNextSlotWaitsForCoral()
    {
        string output = Run(52);
        Assert.Contains("Text_FishTankName: \"산호 어항\"\n  Text_Cost: \"100\"\n  Button_Ok: [button]", output);
        Assert.Contains("textFishCount: \"0/5\"", output);
        Assert.DoesNotContain("textBuyCost", StartTests.After(output, "show " + PAGE + "/TankList"));
        Assert.Contains("textInfoCenter: \"슬롯을 늘렸습니다.\"", output);
        Assert.Contains("textFishCount: \"3/6\"", output);
        // The next extension costs 10 coral while the account shows 0, so its OK button is off.
        Assert.Contains("slot6\n  AddSlot\n    _addSlotButton: [button]", output);
        Assert.Contains("textCoin: \"3,000\"\n  textCoral: \"0\"", output);
        Assert.Contains("Text_Cost: \"10\"\n  Button_Ok: [button, not interactable]", output);
        // The buff line that job 50 prints in grey is printed in white here.
        Assert.Contains("<color=#ffffffff>물고기 성장 속도 10% 증가</color>", output);
    }

    [Fact]
    public void Job53_TheCarpMovesToTheNewTank()
    {
        string output = Run(53);
        Assert.DoesNotContain("unsupported GridLayoutGroup constraint", output);
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_FishTankChange/_scrollRect/content/Cell0/BtnChange", output);
        Assert.DoesNotContain("textBuyCost", StartTests.After(output, "show " + PAGE + "/TankList"));
        Assert.DoesNotContain("textBuyCost", StartTests.After(output, "show FlowNavigation/Popup/Popup_FishTankChange"));
        Assert.Contains("textInfoCenter: \"물고기를 옮겼습니다.\"", output);
        Assert.Contains("textFishCount: \"2/5\"", output);
        Assert.Contains("textFishCount: \"1/5\"", output);
        // After the last show of the fish list, slot 0 holds the carp, slot 5 offers a new slot,
        // and no crucian carp is left in that tank.
        string entered = output.Substring(output.LastIndexOf("> show " + PAGE + "/_fishListVc"));
        Assert.Contains("slot0\n      Normal\n        textName: \"잉어\"\n", entered);
        Assert.Contains("slot5\n      AddSlot\n", entered);
        Assert.DoesNotContain("붕어", entered);
    }

    [Fact]
    public void Job54_SellAllLeavesTheLockedFishOutSellAllGrownAndOneFishSellTheRest()
    {
        string output = Run(54);
        Assert.Contains("textInfo: \"다 자란 물고기가 없습니다.\"", output);
        // The sale popups print the total, the title and what is sold: two fish for 300, then one
        // grown fish and the crucian carp alone, each for 100.
        Assert.Contains("Amount: \"300\"\n  _titleLabel: \"물고기 판매\"\n  _nameLabel: \"물고기 2마리\"", output);
        Assert.Contains("textInfoCenter: \"물고기를 판매했습니다.\"", output);
        Assert.Contains("textCoin: \"3,800\"", output);
        Assert.Contains("slot0\n      Normal\n        textName: \"붕어\"\n        _selectButton: [button]\n    slot5", output);
        Assert.Contains("Amount: \"100\"\n  _titleLabel: \"물고기 판매\"\n  _nameLabel: \"다 자란 물고기 1마리\"", output);
        Assert.Contains("Amount: \"100\"\n  _titleLabel: \"물고기 판매\"\n  _nameLabel: \"붕어\"", output);
        Assert.Contains("textCoin: \"3,900\"", output);
        Assert.Contains("textFishCount: \"0/5\"", output);
    }

    [Fact]
    public void Job55_ALockedFishCanBeNeitherSoldNorMoved()
    {
        string output = Run(55);
        // While the fish is locked, both buttons print as not interactable, and clicks on them are
        // reported as such.
        Assert.Contains("_sellButton: [button, not interactable]\n  _changeFishTankButton: [button, not interactable]", output);
        Assert.Contains("not interactable: " + PAGE + "/_fishDetailVc/_sellButton", output);
        Assert.Contains("not interactable: " + PAGE + "/_fishDetailVc/_changeFishTankButton", output);
        Assert.EndsWith("_sellButton: [button]\n  _changeFishTankButton: [button]\n  _lockButton: [button]\n  _fishNameLabel: \"붕어\"\n  _maxGrowthPriceLabel: \"100\"\n  _remainTimeLabel: \"MAX\"\n  _nowGrowthPriceLabel: \"100\"\n  _fishGrowthBar: [slider 1]\n", output.Replace("\r", ""));
    }

    // The rules, on the page in-process.

    public FishTankJobTests()
    {
        // Pages of earlier tests keep their message subscriptions: the fish tank's messages start with none.
        var subjects = (IDictionary)typeof(MessageBroker).GetField("_subjects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MessageBroker.Default);
        // Removes from MessageBroker.Default's private subject table every message type nested in
        // a type whose name contains FishTank. The keys are copied to a list first, because
        // removing entries while enumerating the dictionary would throw.
        foreach (Type type in subjects.Keys.Cast<Type>().Where(t => t.DeclaringType != null && t.DeclaringType.Name.Contains("FishTank")).ToList())
            subjects.Remove(type);
    }

    static string Date(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss");

    /// <summary>A fish caught hoursAgo, grown a day after its catch at twice its price.</summary>
    static Fish Fish(int idx, int fishIndex, int tank, int hoursAgo, bool locked = false) => new Fish
    {
        idx = idx, fish_idx = fishIndex, fish_length = 30, aquarium_idx = tank, is_lock = locked, coin = 50, max_growth_coin = 100,
        get_date = Date(DateTime.Now.AddHours(-hoursAgo)), max_growth_date = Date(DateTime.Now.AddHours(24 - hoursAgo)),
    };

    static FishTankViewModel Tanks(List<Aquarium> tanks, params Fish[] fishes)
    {
        // The fish list is cleared before UpdateHaveFishes, so fish held from an earlier call do
        // not stay alongside the given ones.
        FillPlayer();
        var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
        viewModel.UpdateFishTanks(tanks);
        viewModel.ClearHaveFishList();
        viewModel.UpdateHaveFishes(fishes.ToList());
        return viewModel;
    }

    static FishTank_Ui OpenPage()
    {
        var page = FlowNavigationHelper.PushPage<FishTank_Ui>(ePageUi.FishTank_Ui);
        // Frames run until idle, with 1 given as the limit, so the page's frame work is done
        // before the test reads it.
        PlayerLoop.RunUntilIdle(1f);
        return page;
    }

    static T Popup<T>(ePopupUi popup) where T : class => FlowNavigationHelper.GetPopupViewController<T>(popup);

    /// <summary>
    /// Runs frames until done holds, for at most 10 seconds of real time, then asserts it, so a
    /// reply that never comes fails the test instead of hanging it.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < 10)
            PlayerLoop.RunFrame();
        Assert.True(done());
    }

    static FishTankSlotListUnit Slot(FishTank_Ui page, int index) =>
        Part<RectTransform>(Part<FishTank_FishListViewController>(page, "_fishListVc"), "_content").Find("slot" + index).GetComponent<FishTankSlotListUnit>();

    static List<Aquarium> OneTank() => new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 5 } };

    [Fact]
    public void ALockedFishKeepsSellAndMoveOffUntilTheServerUnlocksIt()
    {
        // Fish 1 is locked and grown (caught 30 hours ago, grown at 24); fish 2 is 12 hours in.
        Tanks(OneTank(), Fish(1, 1001, 1, 30, locked: true), Fish(2, 1002, 1, 12));
        var page = OpenPage();
        var detail = Part<FishTank_FishDetailViewController>(page, "_fishDetailVc");

        Slot(page, 0).OnBtnSelect();
        PlayerLoop.RunUntilIdle(1f);
        Assert.False(Part<Button>(detail, "_sellButton").interactable);
        Assert.False(Part<Button>(detail, "_changeFishTankButton").interactable);
        Assert.True(Part<GameObject>(Slot(page, 0), "iconLock").activeSelf);

        // The server answers /fishlock with fish 1 unlocked. The buttons turn on only once that
        // reply is applied, which RunUntil waits for.
        using (var server = new Server(new Dictionary<string, object> { ["/fishlock"] = new { code = 1000, fish = Fish(1, 1001, 1, 30) } }))
        {
            Part<Button>(detail, "_lockButton").onClick.Invoke();
            RunUntil(() => Part<Button>(detail, "_sellButton").interactable);
        }
        Assert.True(Part<Button>(detail, "_changeFishTankButton").interactable);
        Assert.False(Part<GameObject>(Slot(page, 0), "iconLock").activeSelf);

        Slot(page, 1).OnBtnSelect();
        PlayerLoop.RunUntilIdle(1f);
        // Fish 2 is 12 of its 24 growing hours in, halfway from coin 50 to max_growth_coin 100,
        // which is 75.
        Assert.Equal("75", Part<Text>(detail, "_nowGrowthPriceLabel").text);
        Assert.True(Part<Button>(detail, "_sellButton").interactable);
    }

    [Fact]
    public void BuyingATankOrSlotNeedsItsPriceAndARefusalKeepsThePopup()
    {
        // One owned tank with six slots and one extension bought, and a player with 1,000 coin and
        // 50 coral; tank 2 is not in the given list.
        var viewModel = Tanks(new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 6, slot_extend_count = 1 } });
        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, coin = 1000, coral = 50, bag_size = 50 });
        FishTankInfo first = viewModel.GetFishTankInfoList().Find(x => x.index == 1);
        FishTankInfo second = viewModel.GetFishTankInfoList().Find(x => x.index == 2);

        var tank = FlowNavigationHelper.PushPopup<Popup_FishTankBuy>(ePopupUi.Popup_FishTankBuy);
        tank.Open(second);
        Assert.False(tank.Buttons["Button_Ok"].interactable);
        Assert.Equal(Color.red, tank.Labels["Text_Cost"].color);
        tank.OnBtnCancel();

        // The second extension is paid in coral, at 10.
        bool bought = false;
        var slot = FlowNavigationHelper.PushPopup<Popup_FishTankSlotBuy>(ePopupUi.Popup_FishTankSlotBuy);
        slot.Open(first, () => bought = true);
        Assert.Equal("10", slot.Labels["Text_Cost"].text);
        Assert.True(slot.Buttons["Button_Ok"].interactable);
        // The server refuses the extension with code 1201: the callback does not run, the popup
        // stays open and the slot count stays 6. Waiting for the one request and then for idle
        // frames lets the reply be handled before these checks.
        using (var server = new Server(new Dictionary<string, object> { ["/aquariumextend"] = new { code = 1201 } }))
        {
            slot.OnBtnOk();
            RunUntil(() => server.Paths.Count == 1);
            PlayerLoop.RunUntilIdle(1f);
        }
        Assert.False(bought);
        Assert.NotNull(Popup<Popup_FishTankSlotBuy>(ePopupUi.Popup_FishTankSlotBuy));
        Assert.Equal(6, first.slotCount);
    }

    [Fact]
    public void AFishMovesOnlyToAnotherOwnedTankWithRoom()
    {
        // Tank 1 has five slots and holds the grown fish; tank 2 has one slot, already filled by
        // fish 2.
        var viewModel = Tanks(new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 5 }, new Aquarium { aquarium_idx = 2, slot_count = 1 } },
            Fish(1, 1001, 1, 30), Fish(2, 1002, 2, 12));
        HaveFishInfo fish = viewModel.GetFishListForFishTank(1)[0];
        var change = FlowNavigationHelper.PushPopup<Popup_FishTankChange>(ePopupUi.Popup_FishTankChange);
        change.Open(viewModel.GetFishTankInfoList()[0], fish);
        PlayerLoop.RunUntilIdle(1f);

        Transform content = Part<LoopVerticalScrollRect>(change, "_scrollRect").content;
        // Neither cell can take the fish, one being its own tank and the other full, so both keep
        // BtnChange off.
        Assert.False(Part<Button>(content.Find("Cell0").GetComponent<FishTankChangeListUnit>(), "BtnChange").interactable);
        Assert.False(Part<Button>(content.Find("Cell1").GetComponent<FishTankChangeListUnit>(), "BtnChange").interactable);

        // Once tank 2 is no longer owned, its cell shows Buy and hides Change.
        viewModel.UpdateFishTanks(new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 5 } });
        change.RefreshFishTankList();
        PlayerLoop.RunUntilIdle(1f);
        var unowned = content.Find("Cell1").GetComponent<FishTankChangeListUnit>();
        Assert.True(Part<Button>(unowned, "BtnBuy").gameObject.activeSelf);
        Assert.False(Part<Button>(unowned, "BtnChange").gameObject.activeSelf);
    }

    [Fact]
    public void LeavingGoesBackToTheFishingOnlyWhenOpenedFromIt()
    {
        Tanks(OneTank(), Fish(1, 1001, 1, 30));
        var scenes = new List<string>();
        // Scene loads are recorded by name, and nothing is built.
        SceneManager.SceneBuilder = name => scenes.Add(name);

        // Opened from fishing, back goes to InGame and clears isFromInGame; opened again without
        // that flag, back goes to Lobby.
        BF_DataManager.Instance.isFromInGame = true;
        OpenPage().OnBackKey();
        PlayerLoop.RunFrame();
        Assert.Equal(new[] { "InGame" }, scenes);
        Assert.False(BF_DataManager.Instance.isFromInGame);

        OpenPage().OnBackKey();
        PlayerLoop.RunFrame();
        Assert.Equal(new[] { "InGame", "Lobby" }, scenes);
    }
}
