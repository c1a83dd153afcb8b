/*
 * Checks the lobby in two ways. Script jobs run through StartTests.Play, and their text output is
 * matched for shown nodes, texts and the order of calls. In-process tests create a fresh account,
 * enter the lobby scene and drive its popups directly. EnterLobby needs the server process that
 * WithServer starts, because the account request and the lobby's loading both talk to it.
 * PlayerLoop.RunUntilIdle follows every step that waits on replies or popup transitions, so the
 * assertions see settled state. Tests set shared singletons such as
 * BF_DataManager.Instance.unlockContentsType directly, before the lobby reads them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The lobby (jobs 3-8): the Player's commands (Jobs/lobby-N.txt) on a new account against the server's
// stand-in, then the lobby's choices and guides in-process against the stand-in.
public class LobbyJobTests : GameScene
{
    /// <summary>The Player's output from the job's first command on.</summary>
    static string Run(int job) => StartTests.Play("lobby-" + job + ".txt", "# Job " + job);

    /// <summary>
    /// Returns the text after the first "&gt; command"; the +2 skips the "&gt; " prefix. For
    /// example, with "a\n&gt; x\nrest" and command "x", IndexOf gives 2, so the substring starts at
    /// 2 + 1 + 2 = 5 and returns "\nrest".
    /// </summary>
    static string After(string output, string command) => output.Substring(output.IndexOf("> " + command) + command.Length + 2);

    [Fact]
    public void Job3_TheLobbyShowsSeasonAndRankAndTheBackKeyFoldsTheMenuThenAsksToQuit()
    {
        string output = Run(3);
        // The rank may be an ordinal such as "3rd" or the literal "-- th".
        Assert.Matches("SeasonName: \"[0-9]+ 시즌 [0-9]+\"", output);
        Assert.Matches("RankingText: \"([0-9]+(st|nd|rd|th)|-- th)\"", output);
        // A "show" followed at once by the next "> " printed nothing, so the mail mark and the
        // master effect are hidden for a new account.
        Assert.Contains("> show FlowNavigation/Page/Lobby_Ui/_newMarkMail\n> ", output);
        Assert.Contains("> show FlowNavigation/Page/Lobby_Ui/_masterEffectObj\n> ", output);
        // Both locked buttons refuse the click, and their popups never appear anywhere in the
        // output.
        Assert.Contains("not interactable: FlowNavigation/Page/Lobby_Ui/_partnerFishingButton", output);
        Assert.Contains("not interactable: FlowNavigation/Page/Lobby_Ui/_gradeShopButton", output);
        Assert.DoesNotContain("Popup_PartnerFishing", output);
        Assert.DoesNotContain("Popup_GradeShop", output);
        // The first back key folds the sub menu, because showing SubMenuObj right afterwards
        // prints nothing.
        Assert.Contains("> call FlowNavigation/Page/Lobby_Ui OnBackKey\n> show FlowNavigation/Page/Lobby_Ui/SubMenuObj\n> ", output);
        Assert.Contains("textInfo: \"게임을 종료하시겠습니까?\"", output);
        Assert.Contains("OnBtnCancel\n> show FlowNavigation/Popup/Popup_Lobby\n> ", output);
        // Carriage returns are stripped so the match also holds for CRLF output, and nothing may
        // be printed after the final OK.
        Assert.EndsWith("> call FlowNavigation/Popup/Popup_Lobby OnBtnOk\n", output.Replace("\r", ""));
    }

    [Fact]
    public void Job4_TheSelectedPartnerKeepsItsMarkAndTheOtherPartnersBubbleFoldsTheSubMenuAndSelectsIt()
    {
        // The "\r" characters are removed once here, because every pattern below spans several
        // lines.
        string output = Run(4).Replace("\r", "");
        const string lobby = "FlowNavigation/Page/Lobby_Ui/";
        Assert.Contains("textPartnerLevel: \"1\"", output);
        // The selected partner's mark is printed under its show, so it is active.
        Assert.Contains("> show " + lobby + "partnerMenu\n> show " + lobby + "partnerSelectedMark\npartnerSelectedMark\n", output);
        Assert.Contains("> call FlowNavigation/Page/Lobby_Ui OnBtnTrans\n> show " + lobby + "SubMenuObj\nSubMenuObj\n", output);
        // Tapping npc1's bubble folds the open sub menu (nothing printed) and opens the partner
        // menu with that partner's name and level.
        Assert.Contains("> call Lobby/npc1 OnBtnNpc\n> show " + lobby + "SubMenuObj\n> show " + lobby + "partnerMenu\npartnerMenu\n  textName: \"하나\"\n  textLevel: \"Lv.1\"\n", output);
        // Here the partner menu prints nothing before the script's next "#" line, so OnBtnTrans
        // has closed it.
        Assert.Contains("OnBtnTrans\n> show " + lobby + "partnerMenu\n> #", output);
        Assert.Contains("OnBtnSelect\n> show " + lobby + "partnerMenu\n> show " + lobby + "partnerSelectedMark\npartnerSelectedMark\n", output);
        Assert.EndsWith("> call Lobby/npc0 OnBtnNpc\n> show " + lobby + "partnerMenu\npartnerMenu\n  textName: \"미오\"\n  textLevel: \"Lv.1\"\n", output);
    }

    [Fact]
    public void Job5_EachWatchedAdPaysCoralAndTheRewardPopupListsIt()
    {
        string output = Run(5);
        // Coral starts at 100 and each watched ad adds 5, giving 100, then 105, then 110.
        Assert.Contains("textCoral: \"100\"", output);
        Assert.Contains("[Ads] rewarded video", output);
        Assert.Contains("textItemCount: \"5\"\n      textItemName: \"산호\"", output);
        Assert.Contains("textCoral: \"105\"", output);
        Assert.EndsWith("textCoral: \"110\"\n", output.Replace("\r", ""));
    }

    [Fact]
    public void Job7_MoreGamesAndHelpOpenAndCloseAndFriendsDoesNothing()
    {
        string output = Run(7);
        Assert.Contains("MoreSceneUI(Clone)\n  Game: [button]\n    Name: \"피싱\"\n  Store: [button]\n", output);
        // The Store button's output is followed by an OpenURL line.
        Assert.Contains("/Store\"\nOpenURL: https://play.google.com/store/apps/dev?id=DEVELOPER_ID\n", output);
        Assert.Contains("Popup_Help\n  Text: \"낚시 버튼으로", output);
        // The first OnBtnClose closes the help popup, so the second call reports it as not active.
        Assert.Contains("> call FlowNavigation/Popup/Popup_Help OnBtnClose\n> call FlowNavigation/Popup/Popup_Help OnBtnClose\nnot active: FlowNavigation/Popup/Popup_Help\n> click", output);
        // Only the output after the friends click is checked, so the earlier help popup texts do
        // not count.
        Assert.DoesNotContain("Popup_Help", After(output, "click FlowNavigation/Page/Lobby_Ui/_friendsButton"));
    }

    [Fact]
    public void Job8_TheFirstCatchUnlocksPartnerFishingAndTheGuidesLeadThroughTheLobbyToIt()
    {
        // Each "> show FlowNavigation/Popup" dump starts a new part: 1 is the move guide, 2 the
        // lobby guide, 3 the guide with its partner fishing button, and 4 the state after the
        // guide has closed.
        string[] parts = StartTests.Play("level-8.txt", "call FlowNavigation/Popup/Popup_Attendance OnBtnClose").Split("> show FlowNavigation/Popup\n");
        Assert.Contains("txtGuide: \"레벨 2에 파트너 낚시가 열렸어요. 로비로 갈까요?\"", parts[1]);
        Assert.Contains("Popup_LobbyContentsOpen\n    txtGuide: \"파트너 낚시가 열렸어요!\"", parts[2]);
        Assert.Contains("btnPartnerFishing: [button]", parts[3]);
        Assert.DoesNotContain("Popup_LobbyContentsOpen", parts[4]);
        Assert.Contains("Popup_PartnerFishing", parts[4]);
        Assert.Contains("Name: \"호수\"", parts[4]);
        // The button is now listed as a plain button rather than "not interactable".
        Assert.Contains("_partnerFishingButton: [button]\n", parts[4]);
    }

    /// <summary>The lobby of a new account on the server's stand-in, entered as the title does.</summary>
    static LobbyViewController EnterLobby(int chapter, int unlockCode)
    {
        // A new account is filled in and requested, then frames run until the reply has been
        // handled, before the lobby is entered.
        var account = NewAccountService.Spawn();
        account.Context.id = account.Context.platform_id = "device-1";
        account.Context.platform = "guest";
        account.Context.nickname = "angler";
        account.Request(false);
        PlayerLoop.RunUntilIdle(5f);
        FillPlayer();
        // Both values are set before ChangeScene, because the lobby's entry chain reads them to
        // pick the tutorial chapter, a guide or the attendance popup.
        TutorialManager.Instance.lastChapterIndex = chapter;
        BF_DataManager.Instance.unlockContentsType = unlockCode;
        FlowNavigationHelper.ChangeScene(eScene.Lobby);
        PlayerLoop.RunUntilIdle(5f);
        return FlowNavigationHelper.GetPageViewController<LobbyViewController>(ePageUi.Lobby_Ui);
    }

    static void WithServer(Action job)
    {
        // Resources.RootPath is saved here and put back in finally, even when the job throws.
        string resources = Resources.RootPath;
        // Kill runs in finally before the using block disposes the Process, so the server never
        // outlives a failed assertion.
        using (Process server = OptionsJobTests.StartServer())
            try { job(); }
            finally { server.Kill(); Resources.RootPath = resources; }
    }

    static bool HasPopup(ePopupUi popup) => FlowNavigationHelper.HasPopup(popup);

    [Fact]
    public void Job8_TheUnlockedItemTradeGuideTakesThreeTapsThenTheNextLobbyShowsTheAttendance()
    {
        WithServer(() =>
        {
            // At chapter 2 with the ItemTrade code set, the unlock guide takes the place of both
            // the tutorial chapter and the attendance popup.
            EnterLobby(2, (int)BF_Enum.eContentsUnlockCode.ItemTrade);
            var guide = FlowNavigationHelper.GetPopupViewController<Popup_LobbyContentsOpen>(ePopupUi.Popup_LobbyContentsOpen);
            Assert.False(HasPopup(ePopupUi.Popup_TutorialChapter));
            Assert.False(HasPopup(ePopupUi.Popup_Attendance));
            // The guide cannot be dismissed with the back key, so the player must follow its taps.
            Assert.False(guide.IsCloseableAsBackKey());
            Assert.Equal("아이템 교환이 열렸어요!", Part<Text>(guide, "txtGuide").text);

            // Tap 1 reveals the menu button, tap 2 the item trade button, and tap 3 closes the
            // guide and opens the item trade popup.
            guide.OnBtnNext();
            Assert.True(Part<Button>(guide, "btnMenu").gameObject.activeSelf);
            Assert.False(Part<Button>(guide, "btnItemTrade").gameObject.activeSelf);
            guide.OnBtnNext();
            Assert.True(Part<Button>(guide, "btnItemTrade").gameObject.activeSelf);
            Assert.True(HasPopup(ePopupUi.Popup_LobbyContentsOpen));
            guide.OnBtnNext();
            PlayerLoop.RunUntilIdle(1f);
            Assert.False(HasPopup(ePopupUi.Popup_LobbyContentsOpen));
            Assert.True(HasPopup(ePopupUi.Popup_ItemTrade));
            // Finishing the guide clears the unlock code to 0, which is why the next lobby entry
            // falls through to the attendance popup.
            Assert.Equal(0, BF_DataManager.Instance.unlockContentsType);

            FlowNavigationHelper.ChangeScene(eScene.Lobby);
            PlayerLoop.RunUntilIdle(5f);
            Assert.True(HasPopup(ePopupUi.Popup_Attendance));
            Assert.False(HasPopup(ePopupUi.Popup_LobbyContentsOpen));
        });
    }

    [Fact]
    public void TheGradeShopGuideOpensTheShopAtTheSecondTapAndTheFirstChaptersComeBeforeAnyGuide()
    {
        WithServer(() =>
        {
            // At chapter 1 the tutorial chapter popup wins even though a GradeShop code is set.
            EnterLobby(1, (int)BF_Enum.eContentsUnlockCode.GradeShop);
            Assert.True(HasPopup(ePopupUi.Popup_TutorialChapter));
            Assert.False(HasPopup(ePopupUi.Popup_LobbyContentsOpen));

            // The code is set again and the guide is pushed by hand, so its taps can be checked on
            // their own.
            BF_DataManager.Instance.unlockContentsType = (int)BF_Enum.eContentsUnlockCode.GradeShop;
            var guide = FlowNavigationHelper.PushPopup<Popup_LobbyContentsOpen>(ePopupUi.Popup_LobbyContentsOpen);
            guide.OnBtnNext();
            Assert.True(Part<Button>(guide, "btnGradeShop").gameObject.activeSelf);
            // For the grade shop the second tap already opens the shop, where item trade needs a
            // third.
            guide.OnBtnNext();
            PlayerLoop.RunUntilIdle(1f);
            Assert.True(HasPopup(ePopupUi.Popup_GradeShop));
            Assert.False(HasPopup(ePopupUi.Popup_LobbyContentsOpen));
        });
    }

    [Fact]
    public void TheMoveGuideNamesTheUnlockLevelAndItsCancelDropsTheCodeAndRunsDidOk()
    {
        // This test runs without a server: the move guide reads the unlock code when it is pushed.
        BF_DataManager.Instance.unlockContentsType = (int)BF_Enum.eContentsUnlockCode.GradeShop;
        bool done = false;
        Parameters parameters = FlowNavigationHelper.SpawnParam();
        // The popup reads did_ok from its parameters, and the test checks below that cancel
        // invokes it.
        parameters["did_ok"] = (Action)(() => done = true);
        var guide = FlowNavigationHelper.PushPopup<Popup_ContentsOpenGuide>(ePopupUi.Popup_ContentsOpenGuide, parameters);
        PlayerLoop.RunUntilIdle(1f);
        Assert.Equal("레벨 7에 등급 상점이 열렸어요. 로비로 갈까요?", Part<Text>(guide, "txtGuide").text);

        // Cancel runs did_ok, resets the unlock code to 0 and closes the popup.
        Part<Button>(guide, "btnCancel").onClick.Invoke();
        Assert.True(done);
        Assert.Equal(0, BF_DataManager.Instance.unlockContentsType);
        Assert.False(HasPopup(ePopupUi.Popup_ContentsOpenGuide));
    }

    [Fact]
    public void Job6_TheGuestLinksTheSignedInAccountThenRestartsAndTheLinkedButtonShowsTheAchievements()
    {
        string output = Run(6);
        Assert.Contains("textInfo: \"계정을 연동하면 게임을 다시 시작합니다. 계속하시겠습니까?\"", output);
        Assert.Contains("textTitle: \"알림\"\n  textInfoCenter: \"계정 연동이 끝났습니다. 게임을 다시 시작합니다.\"", output);
        // Only the output after the coral is shown is searched, and the achievements call there
        // must carry a local- player id.
        Assert.Contains("PlatformService: achievements of local-", After(output, "show BF_UiManager/topInfo/textCoral"));
    }

    [Fact]
    public void ASecondLinkOfTheLinkedAccountAsksToSwitchAndItsCancelKeepsTheGuest()
    {
        WithServer(() =>
        {
            var lobby = EnterLobby(2, 0);
            Button google = Part<Button>(lobby, "_googleButton");
            // The first link confirms on Popup_Lobby, leaves the guest state and sets the restart
            // flag without asking to switch accounts.
            google.onClick.Invoke();
            FlowNavigationHelper.GetPopupViewController<Popup_Lobby>(ePopupUi.Popup_Lobby).OnBtnOk();
            PlayerLoop.RunUntilIdle(1f);
            Assert.False(PlatformService.Instance.Game.IsGuestUser);
            Assert.True(BF_App.Instance.isAppRestart);
            Assert.Null(FlowNavigation.Instance.Get<Popup_2did>(FlowNavigation.UiLayer.System, "Popup_2did"));

            // Logging back in as the same guest id and linking again hits the already linked
            // account, so Popup_2did asks before switching.
            PlatformService.Instance.Game.LoginGuest(BF_SystemInformation.USER_ID);
            google.onClick.Invoke();
            FlowNavigationHelper.GetPopupViewController<Popup_Lobby>(ePopupUi.Popup_Lobby).OnBtnOk();
            PlayerLoop.RunUntilIdle(1f);
            var ask = FlowNavigation.Instance.Get<Popup_2did>(FlowNavigation.UiLayer.System, "Popup_2did");
            string warning = BF_Localization.Instance.GetText("Option_Login_Warning_Error", eTextCategory.Option);
            // The warning is formatted with 1 and "angler", the nickname that EnterLobby gave the
            // account.
            Assert.Equal(string.Format(warning, 1, "angler"), Part<Text>(ask, "textInfo").text);
            // Cancelling the switch keeps the guest login and its original USER_ID.
            ask.BtnCancel();
            Assert.True(PlatformService.Instance.Game.IsGuestUser);
            Assert.Equal(BF_SystemInformation.USER_ID, PlatformService.Instance.Game.PlayerId);
            // The first link's restart isn't run here.
            BF_App.Instance.isAppRestart = false;
        });
    }

    [Fact]
    public void TheMailMarkFollowsTheMailCount()
    {
        WithServer(() =>
        {
            var lobby = EnterLobby(2, 0);
            // Any nonzero mail count shows the new-mail mark, and 0 hides it again.
            GameIoc.PlayerViewModel.SetMailCount(3);
            Assert.True(Part<GameObject>(lobby, "_newMarkMail").activeSelf);
            GameIoc.PlayerViewModel.SetMailCount(0);
            Assert.False(Part<GameObject>(lobby, "_newMarkMail").activeSelf);
        });
    }
}
