/*
 * Opens single pages and popups through FlowNavigationHelper and checks what they show and what
 * their controls change, reading each view's named parts through Part<T>. Tests that need game
 * data either fill the player in-process with FillPlayer and the view models' update calls, or
 * wrap the screen in a Server given one reply per request path, whose Paths record what was asked.
 * PlayerLoop.RunFrame, RunFrames and RunUntilIdle advance frames so scene loads, popup closes and
 * responses finish before the asserts. Saved settings are checked both on the singletons and in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameScene
{
    [Fact]
    public void StageMapListsTheStagesAndStartsTheChosenOneInTheFishingScene()
    {
        FillPlayer();
        var map = FlowNavigationHelper.PushPage<SelectMap_Ui>(ePageUi.SelectMap_Ui);
        // The start button stays hidden until a stage is chosen.
        Assert.False(Part<Button>(map, "_startButton").gameObject.activeSelf);

        map.OnBtnNext();
        // After OnBtnNext the page shows the stage list's entry at index 1, its name and a fish
        // list that includes its first fish.
        tb_Stage first = TableData.Instance.GetStageToList()[1];
        Assert.Equal(first.GetName(), Part<Text>(map, "_textStageName").text);
        Assert.Contains(TableData.Instance.GetFish(first.FishIndex[0]).GetName(), Part<Text>(map, "_textFishList").text);

        // Stage 3 shows its lock object for the filled player, so starting it must leave the
        // active scene as it was.
        map.OnBtnSelectStage(3);
        Assert.True(Part<GameObject>(map, "_lockObj").activeSelf);
        map.OnBtnStart();
        PlayerLoop.RunFrame();
        Assert.NotEqual(eScene.InGame.ToString(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        map.OnBtnSelectStage(1);
        // The second start goes through the button's onClick rather than OnBtnStart, so the
        // button's wiring is checked too.
        Part<Button>(map, "_startButton").onClick.Invoke();
        PlayerLoop.RunFrames(2);
        // Two frames later the InGame scene is active with its page pushed. The player data holds
        // the same stage object that was chosen and remembers list index 1.
        Assert.Equal(eScene.InGame.ToString(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(FlowNavigationHelper.GetPageViewController<FF_InGame_Ui>(ePageUi.InGame_Ui));
        Assert.Same(first, BF_Singleton<BF_DataManager>.Instance.playerData.GetTbStage());
        Assert.Equal(1, BF_Singleton<BF_DataManager>.Instance.playerData.LoadLastPlayStageListIndex());
    }

    [Fact]
    public void OptionSwitchesReachTheSettingsAndAreKept()
    {
        var option = FlowNavigationHelper.PushPopup<OptionViewController>(ePopupUi.Popup_Option);
        Toggle music = Part<Toggle>(option, "_toggleMusic");
        Assert.True(music.isOn);

        // Both toggles act at once: the music toggle switches the sound singleton's background
        // music off, and the unit toggle sets feet on the data manager and in PlayerPrefs.
        music.isOn = false;
        Part<Toggle>(option, "_toggleUnitMeter").isOn = false;
        Assert.False(BF_Singleton<BF_Sound>.Instance.LoadBGMOnOff());
        Assert.Equal(BF_Enum.eUnitType.ft, BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
        Assert.Equal((int)BF_Enum.eUnitType.ft, PlayerPrefs.GetInt("DistanceUnitType"));

        Part<Button>(option, "_closeButton").onClick.Invoke();
        PlayerLoop.RunFrame();
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Option));

        // The reopened popup reads the saved settings, so the two switched toggles stay off and
        // the untouched sound toggle stays on.
        option = FlowNavigationHelper.PushPopup<OptionViewController>(ePopupUi.Popup_Option);
        Assert.False(Part<Toggle>(option, "_toggleMusic").isOn);
        Assert.False(Part<Toggle>(option, "_toggleUnitMeter").isOn);
        Assert.True(Part<Toggle>(option, "_toggleSound").isOn);
    }

    [Fact]
    public void LanguageChoiceIsSavedAndTellsTheOptionPopup()
    {
        bool told = false;
        Parameters param = FlowNavigationHelper.SpawnParam();
        // The did_ok parameter is the callback the popup calls once OK is pressed.
        param["did_ok"] = (Action)(() => told = true);
        var popup = FlowNavigationHelper.PushPopup<Popup_Language>(ePopupUi.Popup_Language, param);
        // Picks whichever of languages 0 and 1 is not current, so the choice is always a change.
        int other = BF_App.Instance.language == 0 ? 1 : 0;

        popup.OnBtnSelectLanguage(other);
        popup.OnBtnOk();

        // OK saves the choice on BF_App and under the "Language" key, calls the callback and
        // closes the popup.
        Assert.True(told);
        Assert.Equal(other, BF_App.Instance.language);
        Assert.Equal(other, PlayerPrefs.GetInt("Language"));
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Language));
    }

    [Fact]
    public void AttendancePopupReportsWhenClosed()
    {
        var popup = FlowNavigationHelper.PushPopup<AttendanceViewController>(ePopupUi.Popup_Attendance);
        // The popup's WaitForRun keeps running while the popup is open and ends only once the
        // close button has been processed.
        WaitForTask<int> run = popup.WaitForRun;
        Assert.True(run.IsRunning);

        Part<Button>(popup, "_closeButton").onClick.Invoke();
        PlayerLoop.RunUntilIdle(1f);

        Assert.False(run.IsRunning);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));
    }

    [Fact]
    public void FishBookListsTheFishOfEachStage()
    {
        var book = FlowNavigationHelper.PushPage<Collection_Ui>(ePageUi.Collection_Ui);
        List<tb_Stage> stages = TableData.Instance.GetStageToList();
        Assert.Equal(stages[1].GetName(), Part<Text>(book, "_textStageName").text);
        // With nothing caught the counter reads "0/" and the stage's fish count, for example "0/6"
        // for a stage of six fish.
        Assert.Equal("0/" + stages[1].FishIndex.Length, Part<Text>(book, "_textCollectCount").text);

        // The book opens at list index 1, and going back from there leaves that stage shown.
        book.OnBtnPrevStage();
        Assert.Equal(stages[1].GetName(), Part<Text>(book, "_textStageName").text);
        book.OnBtnNextStage();
        Assert.Equal(stages[2].GetName(), Part<Text>(book, "_textStageName").text);
        // The next stage's fish list has one line per fish in its FishIndex.
        Assert.Equal(stages[2].FishIndex.Length, Part<Text>(book, "_textFishList").text.Split('\n').Length);
    }

    [Fact]
    public void TutorialRewardShowsTheChapterRewardsAndOkRunsTheCallback()
    {
        bool ok = false;
        var popup = FlowNavigationHelper.PushPopup<Popup_TutorialReward>(ePopupUi.Popup_TutorialReward);
        tb_TutorialReward reward = TableData.Instance.GetTutorialReward(1);

        popup.Open(1, "chapter", () => ok = true);

        Assert.Equal("chapter", Part<Text>(popup, "_textTitle").text);
        // Only positive reward indexes get a slot: a RewardIndex of {5, 0, 7} gives two children.
        Assert.Equal(Array.FindAll(reward.RewardIndex, x => x > 0).Length, Part<GameObject>(popup, "_content").transform.childCount);
        popup.OnBtnOk();
        Assert.True(ok);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialReward));
    }

    [Fact]
    public void PartnerRewardShowsOneSlotForEachRewardGiven()
    {
        Parameters param = FlowNavigationHelper.SpawnParam();
        param["PartnerItems"] = new List<PartnerInven>();
        param["Items"] = new List<Item> { new Item { item_idx = 1101, count = 1 } };
        param["Gifts"] = new List<Gift>();
        param["Currencies"] = new Currency { coin = 100, pearl = 5 };

        var popup = FlowNavigationHelper.PushPopup<PartnerRewardViewContoller>(ePopupUi.Popup_PartnerlReward, param);

        // One item and two nonzero currencies, coin and pearl, make three slots, and the empty
        // lists add none.
        Assert.Equal(3, Part<GameObject>(popup, "_content").transform.childCount);
    }

    [Fact]
    public void MasterCupListsTheCupsFromTheServer()
    {
        FillPlayer();
        // Each reply is keyed by request path, and code 1000 is the code these replies use for
        // success.
        var replies = new Dictionary<string, object>
        {
            ["/mastercupinfo"] = new
            {
                code = 1000,
                mastercup_schedules = new[]
                {
                    new { mts_idx = 1, mastercup_id = 1, status = (int)MasterCupStatus.END, master_cup = new { index = 1, mastercup_id = 1, name = "first", stage = 101 } },
                    new { mts_idx = 2, mastercup_id = 2, status = (int)MasterCupStatus.IN_PROGRESS, master_cup = new { index = 2, mastercup_id = 2, name = "second", stage = 101 } },
                },
            },
        };
        using (var server = new Server(replies))
        {
            var page = FlowNavigationHelper.PushPage<MasterCup_Ui>(ePageUi.MasterCup_Ui);
            PlayerLoop.RunUntilIdle(5f);

            Assert.Contains("/mastercupinfo", server.Paths);
            // Two cups give two lines, and the second line, the running cup, carries the "> "
            // mark.
            string[] lines = Part<Text>(page, "_textCupList").text.Split('\n');
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("> ", lines[1]);
            // With a running cup the join button is enabled; the reward button is disabled.
            Assert.True(Part<Button>(page, "_joinButton").interactable);
            Assert.False(Part<Button>(page, "_receiveRewardButton").interactable);
        }
    }

    [Fact]
    public void PartnerRoomShowsTheSelectedPartnerFromTheServerAndItsTouchOpensTheCheer()
    {
        var replies = new Dictionary<string, object>
        {
            ["/partnerroom"] = new
            {
                code = 1000,
                partners = new[] { new { partner_idx = 70001, nickname = "Mio", level = 3, selected = true } },
                partner_invens = new object[0],
                user_fishbowls = new object[0],
                partner_cheers = new object[0],
            },
        };
        Partner_Ui room;
        // The Server is disposed once the room's request has been answered, so the asserts read
        // only what the page kept.
        using (new Server(replies))
        {
            room = FlowNavigationHelper.PushPage<Partner_Ui>(ePageUi.Partner_Ui);
            PlayerLoop.RunUntilIdle(5f);
        }

        Assert.True(Part<Partner3DObjectViewController>(room, "_partner3DObject").gameObject.activeSelf);
        Assert.Equal("Mio", Part<Text>(room, "_textPartnerName").text);
        Assert.Equal("Lv 3", Part<Text>(room, "_textPartnerLevel").text);

        // Touching the partner opens the cheer popup and hides the room's main menu.
        Part<Button>(room, "_partnerTouchButton").onClick.Invoke();
        Assert.True(FlowNavigationHelper.HasPopup(ePopupUi.Popup_PartnerCheer));
        Assert.False(Part<GameObject>(room, "_mainMenuObj").activeSelf);
    }

    [Fact]
    public void SupportPopupOpensTheSupportPageAndHelpCloses()
    {
        string opened = null;
        Action<string> onOpen = url => opened = url;
        // Application.urlOpened records the opened address. The handler is removed in the finally
        // so it does not reach later tests.
        Application.urlOpened += onOpen;
        try
        {
            var cs = FlowNavigationHelper.PushPopup<Popup_Cs>(ePopupUi.Popup_Cs);
            cs.OnBtnSupport();
        }
        finally { Application.urlOpened -= onOpen; }

        // The address is one of the two support constants, and the popup closes after opening it.
        Assert.Contains(opened, new[] { BF_Define.VELROVO_SUPPORT_URL_KR, BF_Define.VELROVO_SUPPORT_URL_GL });
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Cs));

        var help = FlowNavigationHelper.PushPopup<Popup_Help>(ePopupUi.Popup_Help);
        WaitForTask<int> run = help.WaitForRun;
        // Closing the help popup ends its WaitForRun once the loop has run.
        help.OnBtnClose();
        PlayerLoop.RunUntilIdle(1f);
        Assert.False(run.IsRunning);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Help));
    }

    [Fact]
    public void FishTankListOpensAtTheRepresentTankAndMovesTheRepresentMark()
    {
        FillPlayer();
        // Tank 2 is the represent tank, so the list opens on it: tank index 2 at list position 1.
        GameIoc.ViewModel.GetInstance<FishTankViewModel>().UpdateFishTanks(new List<Aquarium>
        {
            new Aquarium { aquarium_idx = 1, slot_count = 5 },
            new Aquarium { aquarium_idx = 2, is_represent = true, slot_count = 5 },
        });
        var page = FlowNavigationHelper.PushPage<FishTank_Ui>(ePageUi.FishTank_Ui);
        var list = Part<FishTank_FishTankListViewController>(page, "_fishTankListVc");
        Assert.Equal(2, list.selectFishTankIndex);
        Assert.Equal(1, list.selectFishTankListIndex);
        RectTransform rows = Part<RectTransform>(list, "_content");
        Assert.Equal(2, rows.childCount);

        // Entering the row at position 0 selects tank 1.
        list.EnterFishTank(0);
        Assert.Equal(1, list.SelectedFishTankInfo.index);

        using (new Server(new Dictionary<string, object> { ["/aquariumswitch"] = new { code = 1000 } }))
        {
            FishTankListUnit first = rows.GetChild(0).GetComponent<FishTankListUnit>();
            typeof(FishTankListUnit).GetMethod("OnBtnRepresent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(first, null);
            PlayerLoop.RunUntilIdle(5f);
        }
        List<FishTankInfo> tanks = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
        Assert.True(tanks.Find(x => x.index == 1).isRepresent);
        Assert.False(tanks.Find(x => x.index == 2).isRepresent);
    }

    [Fact]
    public void DailyCompleteRewardShowsTheRewardsOfTheLastGroupDone()
    {
        var missions = new List<Mission>();
        // Three daily missions of group 1, all at state 3, make a finished group for the popup.
        for (int i = 1; i <= 3; i++)
            missions.Add(new Mission { mission_idx = i, type = (int)eMissionType.Daily, group_idx = 1, state = 3, count = 5 });
        BF_Singleton<BF_DataManager>.Instance.missionData.UpdateMissions(missions);

        var popup = FlowNavigationHelper.PushPopup<Popup_DailyCompleteReward>(ePopupUi.Popup_DailyCompleteReward);

        int rewards = 0;
        // The popup shows a slot for every reward index of missions 1 to 3 in the daily table:
        // lengths of 2, 1 and 2 would give five slots.
        for (int i = 1; i <= 3; i++)
            rewards += TableData.Instance.GetMissionDaily(i).RewardIndex.Length;
        Assert.Equal(rewards, Part<GameObject>(popup, "_content").transform.childCount);
        popup.OnBtnOk();
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_DailyCompleteReward));
    }

    [Fact]
    public void ItemInfoOfASetPieceShowsHowManyPiecesAreWornAndTheSetOptions()
    {
        FillPlayer();
        var items = new List<Item> { new Item { idx = 9, item_idx = 1103, item_type = 1, count = 1, durability = 100, is_equip = true } };
        GameIoc.InventoryViewModel.UpdateItems(items);
        // Equips item row 9, a piece of set 1103, in slot 1, so one piece of the set is worn.
        GameIoc.InventoryViewModel.SetEquipItem(1, 9);

        var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
        popup.Open(1103, eCommonItemInfo_ButtonType.Normal);

        CommonItemInfo_Set set = Part<CommonItemInfo_Set>(popup, "commonItemInfo_Set");
        Assert.True(set.gameObject.activeSelf);
        // The set part reads one piece worn out of all equipment types, keeps its active object
        // hidden, and lists two set option lines.
        Assert.Equal("1/" + ItemData.EQUIP_TYPE_COUNT, Part<Text>(set, "_textSetCount").text);
        Assert.False(Part<GameObject>(set, "_objActive").activeSelf);
        Assert.Equal(2, Part<Text>(set, "_textSetOption").text.Split('\n').Length);
    }

    [Fact]
    public void WatchModeTurnsTheFishByTheDragAndPutsItBackAtTheEnd()
    {
        var watch = new GameObject("WatchMode").AddComponent<WatchModeViewController>();
        var fish = new GameObject("Fish");
        Quaternion start = fish.transform.localRotation;
        watch.StartMode(null, fish.transform, fish.AddComponent<BoxCollider>());

        Input.mousePosition = new Vector3(300f, 100f, 0f);
        watch.DragStart();
        // The pointer moves 100 pixels left between DragStart and DragOn, which turns the fish to
        // a y angle of 50 degrees.
        Input.mousePosition = new Vector3(200f, 100f, 0f);
        watch.DragOn();
        watch.DragEnd();
        // This move comes after DragEnd, so the angle must stay at 50 rather than keep turning.
        Input.mousePosition = new Vector3(0f, 100f, 0f);
        watch.DragOn();

        Assert.Equal(50f, fish.transform.localEulerAngles.y, 2);
        // EndMode puts the fish back to the rotation it had before StartMode.
        watch.EndMode();
        Assert.Equal(start, fish.transform.localRotation);
    }

    [Fact]
    public void TradeCountGoesAsFarAsTheHeldMaterialsPay()
    {
        FillPlayer();
        // Holds 7 of partner item 10101 of type 38, the material this trade tab spends.
        GameIoc.PartnerViewModel.AddItem(new PartnerInven { idx = 1, item_idx = 10101, item_type = 38, count = 7 }, false);
        var trade = FlowNavigationHelper.PushPopup<Popup_ItemTrade>(ePopupUi.Popup_ItemTrade);
        trade.OnBtnItemTradeTabType((int)eItemTradeTabType.PartnerItem);
        var need = Part<ItemTrade_NeedItemInfo>(trade, "needItemInfo");

        need.OnBtnPlus();
        need.OnBtnPlus();

        // 7 held at 3 a trade pay for two.
        Assert.Equal(2, need.GetTradeItemCount());
        Assert.Equal("2", Part<Text>(need, "textTradeCount").text);
        // At the highest count the held materials pay for, the plus button is disabled.
        Assert.False(Part<Button>(need, "btnPlus").interactable);
        Assert.True(need.IsEnableTrade());
        need.OnBtnMinus();
        need.OnBtnMinus();
        // Two minuses from 2 stop at 1, the lowest count, and the minus button is disabled there.
        Assert.Equal(1, need.GetTradeItemCount());
        Assert.False(Part<Button>(need, "btnMinus").interactable);
    }

    [Fact]
    public void LobbySceneOpensTheSubPageTheSceneChangeAsksFor()
    {
        FillPlayer();
        Parameters param = FlowNavigationHelper.SpawnParam();
        // The sub_page parameter asks the lobby to open the map page over the Lobby_Ui page once
        // the scene has loaded, which takes two frames here.
        param["sub_page"] = ePageUi.SelectMap_Ui;

        FlowNavigationHelper.ChangeScene(eScene.Lobby, param);
        PlayerLoop.RunFrames(2);

        Assert.True(FlowNavigationHelper.HasPage(ePageUi.Lobby_Ui));
        Assert.NotNull(FlowNavigationHelper.GetPageViewController<SelectMap_Ui>(ePageUi.SelectMap_Ui));
    }
}
