/*
 * Plays five Player scripts once for the whole class through a shared xUnit fixture, each in its
 * own StartTests, and keeps their printed transcripts. The constructor trims four of the
 * transcripts to start at a marker command, so occurrence counts cover only the part of the play a
 * fact checks. It also fails every fact if any transcript mentions an exception. The facts look up
 * a command's output by occurrence through StartTests.After. MissionRuleTests instead drives
 * TutorialManager, the popup manager and the table data directly inside a GameScene.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using Xunit;

// Jobs 27-30 and 73-77 as the Player plays them (Jobs/missions*.txt, radar-76.txt, level-74/77.txt) against the server's
// stand-in, each file on a new account: the intro and the prologue, a contents tutorial, the mission popup's tabs, an
// early claim, a stage mission taken and given up; a landing's daily and achievement missions claimed; the radar
// tutorial; the first level-up and its unlock notice; chapters 1 and 2 from the stage map and their rewards.
public class MissionJobTests : IClassFixture<MissionJobTests.Run>
{
    /// <summary>
    /// xUnit builds one Run for the class and hands it to each test's constructor, so the five
    /// scripts play once rather than once per fact; they play in the order the constructor lists
    /// them.
    /// </summary>
    public sealed class Run
    {
        public readonly string Output;
        public readonly string Radar;
        public readonly string Claims;
        public readonly string Level;
        public readonly string Chapter;

        /// <summary>
        /// Each StartTests is disposed before the next one is made, so no two scripts share a
        /// player; an exception in any run fails the fixture and with it every fact in the class.
        /// </summary>
        public Run()
        {
            using (var start = new StartTests())
                Output = start.RunPlayer(Path.Combine(Jobs(), "missions.txt"));
            using (var start = new StartTests())
                Radar = start.RunPlayer(Path.Combine(Jobs(), "radar-76.txt"));
            using (var start = new StartTests())
                Claims = start.RunPlayer(Path.Combine(Jobs(), "missions-28-29.txt"));
            using (var start = new StartTests())
                Level = start.RunPlayer(Path.Combine(Jobs(), "level-77.txt"));
            using (var start = new StartTests())
                Chapter = start.RunPlayer(Path.Combine(Jobs(), "level-74.txt"));
        }

        /// <summary>
        /// CallerFilePath is filled in with this source file's path at compile time, so the scripts
        /// are found in the Jobs folder beside the source, whatever the working directory or build
        /// output folder is.
        /// </summary>
        static string Jobs([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Jobs");
    }

    private readonly string _output;
    private readonly string _radar;
    private readonly string _claims;
    private readonly string _level;
    private readonly string _chapter;

    public MissionJobTests(Run run)
    {
        // This runs in every test's constructor, so an exception printed in any of the five
        // transcripts fails each fact, not only the facts that read that transcript.
        Assert.DoesNotContain("Exception", run.Output + run.Radar + run.Claims + run.Level + run.Chapter);
        _output = run.Output;
        // Cutting at the first lobby fishing-button click drops the intro and prologue; if the
        // click is absent, IndexOf gives -1 and Substring throws, so a script that never reaches
        // the lobby fails here.
        _radar = run.Radar.Substring(run.Radar.IndexOf("> click FlowNavigation/Page/Lobby_Ui/_fishingButton"));
        // The claims transcript starts at the first in-game mission button call, so occurrence 0
        // in the claims fact means the first showing after that call.
        _claims = run.Claims.Substring(run.Claims.IndexOf("> call FlowNavigation/Page/InGame_Ui OnBtnMission"));
        _level = run.Level.Substring(run.Level.IndexOf("> click FlowNavigation/Page/Lobby_Ui/_fishingButton"));
        _chapter = run.Chapter.Substring(run.Chapter.IndexOf("> click FlowNavigation/Page/Lobby_Ui/_fishingButton"));
    }

    /// <summary>The output of the n-th command that starts with the text (0 is the first).</summary>
    string After(string command, int n = 0) => After(_output, command, n);

    /// <summary>
    /// Both overloads hand off to StartTests.After; the instance overload reads only the untrimmed
    /// missions transcript, so facts on the other transcripts pass theirs explicitly.
    /// </summary>
    static string After(string output, string command, int n) => StartTests.After(output, command, n);

    [Fact]
    public void Job73_74_TheIntroEndsStepZeroAndThePrologueAdvancesToItsEnd()
    {
        // The intro's completion and the first progress report must be adjacent lines, in this
        // order, because they are matched as one substring.
        Assert.Contains("Complete_Tutorial stage_tuto_0\nFacebook: Tutorial Progress_Tutorial 1 0", _output);
        Assert.Contains("Progress_Tutorial 1 2", _output);
        // The trailing newline matches only the bare layer, not children such as
        // FlowNavigation/System/Popup_ContentsTutorial; an output of just the layer name means the
        // layer listed no children when shown.
        Assert.Equal("> show FlowNavigation/System\nSystem", After("show FlowNavigation/System\n").Trim());
        Assert.Equal("> show FlowNavigation/Popup\nPopup", After("show FlowNavigation/Popup\n").Trim());
    }

    [Fact]
    public void Job75_TheSupplyBoxExplainsItselfOnTheFirstVisitOnly()
    {
        Assert.Contains("textStory: \"보급", After("show FlowNavigation/System/Popup_ContentsTutorial"));
        Assert.Contains("textNpcName: \"미오\"", After("show FlowNavigation/System/Popup_ContentsTutorial"));
        // Occurrence 1 of the bare System layer is the second visit, and the contents tutorial
        // missing there is what makes it first-visit only.
        Assert.DoesNotContain("Popup_ContentsTutorial", After("show FlowNavigation/System\n", 1));
    }

    [Fact]
    public void Job27_28_TheTabsListTheMissionsAndAnEarlyClaimIsRefused()
    {
        Assert.Contains("txtTitle: \"???\"", After("show FlowNavigation/Popup/Popup_Mission/Stage"));
        // The On marker with the name label on the next indented line pins which stage tab is
        // selected when the tabs first show.
        Assert.Contains("On: [button]\n      Name: \"강\"", After("show FlowNavigation/Popup/Popup_Mission/Stage/Tabs"));
        string daily = After("show FlowNavigation/Popup/Popup_Mission/Daily");
        // Splitting gives one more piece than there are matches, so subtracting one counts the
        // slots; three daily slots split the text into four pieces.
        Assert.Equal(3, daily.Split("Slot(Clone)").Length - 1);
        Assert.Contains("txtName: \"물고기 1마리 낚기\"\n      txtAchieveCount: \"0 / 1\"", daily);
        // The refused early claim shows up as a system popup, checked at that popup's first
        // showing.
        Assert.Contains("textInfo: \"아직 할 수 없습니다.\"", After("show FlowNavigation/System/Popup\n"));
        Assert.Contains("txtTitle: \"첫 손맛\"", After("show FlowNavigation/Popup/Popup_Mission/Achieve"));
        Assert.Contains("Name: \"수집가\"", After("show FlowNavigation/Popup/Popup_Mission/Achieve"));
    }

    [Fact]
    public void Job28_29_AFinishedDailyAndAchievementPayOnceAndTheChainGoesOn()
    {
        // At the first daily-tab showing in the claims transcript, the Reward field must print
        // empty.
        Assert.Contains("Reward: \"\"", After(_claims, "show FlowNavigation/Popup/Popup_Mission/Daily", 0));
        string claimed = After(_claims, "show FlowNavigation/Popup\n", 0);
        Assert.Contains("Complete: \"\"", claimed);
        Assert.Contains("_messageText: \"<color=#000000>100 코인\\n5 산호\\n</color>", claimed);
        // The claims script asks for the daily-complete reward popup, and the transcript must
        // record that it wasn't found.
        Assert.Contains("not found: FlowNavigation/Popup/Popup_DailyCompleteReward", _claims);
        Assert.Contains("txtTitle: \"첫 손맛\"", After(_claims, "show FlowNavigation/Popup/Popup_Mission/Achieve/List", 0));
        // The second bare Popup-layer showing follows the achievement claim; it must already list
        // the next achievement in the chain, counted 1 of 10, with its coral reward message.
        string next = After(_claims, "show FlowNavigation/Popup\n", 1);
        Assert.Contains("txtTitle: \"초보 낚시꾼\"", next);
        Assert.Contains("txtAchieveCount: \"1 / 10\"", next);
        Assert.Contains("_messageText: \"<color=#000000>10 산호", next);
    }

    [Fact]
    public void Job30_AStageMissionIsTakenOnEnteringGivenUpTakenAgainAndClaimedAndTheLakeOffersTheNext()
    {
        // In the missions transcript the stage info popup is shown five times: 0 before taking the
        // mission, 1 once taken, 2 after giving it up, 3 on the ready screen with the target met,
        // and 4 after the claim.
        Assert.Contains("StatusDontKnow", After("show FlowNavigation/System/Popup_MissionStageInfo"));
        string taken = After("show FlowNavigation/System/Popup_MissionStageInfo", 1);
        Assert.Contains("StatusProgress", taken);
        Assert.Contains("Text_Title: \"호수의 부탁\"", taken);
        // Given up, the mission is offered again on entering the lake.
        Assert.Equal(After("show FlowNavigation/System/Popup_MissionStageInfo"), After("show FlowNavigation/System/Popup_MissionStageInfo", 2));
        Assert.Contains("Text_stageMissionProgress: \"(0 / 1)\"", After("show FlowNavigation/Page/InGame_Ui/Button_stageMissionInfo"));
        // Its target reached, the button hides with its labels; the next ready screen offers the claim, which pays 200 coins.
        Assert.DoesNotContain("Text_stageMission", After("show FlowNavigation/Page/InGame_Ui\n"));
        Assert.Contains("Text_Progress: \"(3 / 3)\"\n    StatusReward", After("show FlowNavigation/System/Popup_MissionStageInfo", 3));
        Assert.Contains("200 코인", After("show FlowNavigation/Popup/Popup_MissionRewardReceiveNotify"));
        // Reads the coin label at top-info occurrences 1 and 2, strips the thousands separators
        // and parses each; for example, "1,250" becomes 1250, and the next reading must then be
        // 1450.
        int[] coins = new[] { 1, 2 }.Select(n => int.Parse(Regex.Match(After("show BF_UiManager/topInfo", n), "textCoin: \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""))).ToArray();
        Assert.Equal(coins[0] + 200, coins[1]);
        // The claim's reply brings the next mission: the lake offers it at once, after its story.
        string next = After("show FlowNavigation/System/Popup_MissionStageInfo", 4);
        Assert.Contains("Text_Title: \"호수의 두 번째 부탁\"", next);
        Assert.Contains("Text_Progress: \"(0 / 1)\"\n    StatusDontKnow", next);
        // No not-found line in the story popup's output means the story the lake plays before the
        // next mission was found.
        Assert.DoesNotContain("not found", After("show FlowNavigation/System/Popup_MissionStageStory"));
    }

    [Fact]
    public void Job76_TheRadarMissionStartsTheRadarTutorialWhichWaitsForTheRadar()
    {
        // This split has no newline, so deeper paths such as Popup_Mission also cut the text;
        // parts[0] is everything before the first Popup-layer showing after the fishing click.
        string[] parts = _radar.Split("> show FlowNavigation/Popup");
        Assert.Contains("textStory: \"이 강에는 포식자가 살아요.\"", parts[1]);
        // The chapter tutorial must be absent at the second showing and appear at the third; the
        // radar popup's showing must carry none, which shows the tutorial waiting.
        Assert.DoesNotContain("Popup_TutorialChapter", parts[2]);
        Assert.Contains("Popup_TutorialChapter\n  TalkBox1", parts[3]);
        Assert.Contains("InGame_PopupRadar", parts[4]);
        Assert.DoesNotContain("Popup_TutorialChapter", parts[4]);
        // At progress 0 of 3 with StatusProgress, the radar mission is already taken when its
        // stage info first shows.
        Assert.Contains("Text_Progress: \"(0 / 3)\"\n    StatusProgress", After(_radar, "show FlowNavigation/System/Popup_MissionStageInfo", 0));
    }

    [Fact]
    public void Job77_TheFirstCatchRaisesTheLevelAndAnnouncesTheFeatureItUnlocks()
    {
        // With the newline included, only bare Popup-layer showings cut the text, so parts[1] to
        // parts[4] are the first four of those after the fishing click.
        string[] parts = _level.Split("> show FlowNavigation/Popup\n");
        Assert.Contains("Popup_LevelUp\n    textNowLevel: \"2\"", parts[1]);
        // The analytics line is searched across the whole trimmed transcript, so it may appear
        // anywhere after the fishing click.
        Assert.Contains("Facebook: Level Achieve_Level 2", _level);
        Assert.Contains("_messageText: \"파트너 낚시가 열렸습니다.\"", parts[2]);
        Assert.Contains("txtGuide: \"레벨 2에 파트너 낚시가 열렸어요. 로비로 갈까요?\"", parts[3]);
        // The open-guide popup must be gone by the fourth showing, so it appears only once.
        Assert.DoesNotContain("Popup_ContentsOpenGuide", parts[4]);
    }

    [Fact]
    public void Job74_ChapterOneAsksForACastAndItsEndPaysTheChapterRewardsBeforeTheLobbyThenChapterTwoPlays()
    {
        // Parts 1 to 6 are, in order: the cast prompt, chapter one's end with its analytics line,
        // the chapter reward list, the attendance popup with the coral total, chapter two's end,
        // and chapter two's reward.
        string[] parts = _chapter.Split("> show FlowNavigation/Popup\n");
        Assert.Contains("textStory: \"낚시 버튼을 눌러 낚싯대를 던져 보세요.\"", parts[1]);
        Assert.Contains("textStory: \"잘 던졌어요! 첫 연습은 여기까지예요.\"", parts[2]);
        Assert.Contains("Facebook: Tutorial Complete_Tutorial tutorial_chapter_1", parts[2]);
        Assert.Contains("textItemCount: \"20\"\n        textItemName: \"산호\"", parts[3]);
        Assert.Contains("textItemName: \"중급 낚싯대\"", parts[3]);
        Assert.Contains("Popup_Attendance", parts[4]);
        Assert.Contains("textCoral: \"120\"", parts[4]);
        // The chapter's rod comes by mail; once received, the bag lists it beside the two it had.
        Assert.Contains("_itemNameText: \"중급 낚싯대 x1\"", After(_chapter, "show \"FlowNavigation/Page/Mail_Ui", 0));
        // The exact nested block pins the rod to Slot0 of InventoryListUnit_3, showing 200/200
        // durability and an empty reinforce count.
        Assert.Contains("InventoryListUnit_3\n      Slot0\n        textReinforceCount: \"\"\n        textDurability: \"200/200\"\n        textName: \"중급 낚싯대\"", After(_chapter, "show FlowNavigation/Page/Inventory_Ui/scroll", 0));
        Assert.Contains("textStory: \"입질이 왔어요! 두 번째 연습은 여기까지예요.\"", parts[5]);
        Assert.Contains("textItemName: \"중급 낚싯줄\"", parts[6]);
        Assert.Contains("textNpcName: \"미오\"", parts[5]);
        // The map's Chapter1 entry must show CLEAR once chapter two has been played.
        Assert.Contains("textClear: \"CLEAR\"", After(_chapter, "show FlowNavigation/Page/SelectMap_Ui/_tutorialInfo/Chapter1", 0));
    }
}

// The tutorial, notice and mission rules the jobs rest on, in process.
public class MissionRuleTests : GameScene
{
    /// <summary>
    /// Chapter 0 opens the intro popup at once, but the prologue flag stays off until the prologue
    /// index itself is checked.
    /// </summary>
    [Fact]
    public void StepZeroPlaysTheIntroAndStepOneThePrologueInTheLobby()
    {
        TutorialManager tutorial = TutorialManager.Instance;
        tutorial.CheckTutorialChapter(0);
        Assert.NotNull(Object.FindObjectOfType<Popup_TutorialIntro>());
        // Runs queued frames for up to two seconds so the intro's labels are filled before the NPC
        // name is read.
        PlayerLoop.RunUntilIdle(2f);
        Assert.Equal("미오", Object.FindObjectOfType<Popup_TutorialIntro>().transform.Find("textNpcName").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(tutorial.isTutorialPrologue);

        tutorial.CheckTutorialChapter(tutorial.TUTORIAL_CHAPTER1_PROLOGUE_INDEX);
        Assert.True(tutorial.isTutorialPrologue);
        Assert.True(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
    }

    [Fact]
    public void EachLineOfTheChapterPlaysOnceAndTheLastEndsThePrologue()
    {
        FillPlayer();
        TutorialManager tutorial = TutorialManager.Instance;
        tutorial.CheckTutorialChapter(1);
        var popup = FlowNavigationHelper.GetPopupViewController<Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
        // Counts the table rows of chapter 1, step group 1, which are the lines the chapter popup
        // steps through.
        int lines = TableData.Instance.GetTutorialChapterRaw().Values.Count(x => x.TutorialChapterIndex == 1 && x.StepGroupIndex == 1);

        int taps = 0;
        // The loop ends when the popup closes or after four taps per line, so a popup that never
        // closes fails the test instead of hanging it; with 5 lines that is at most 20 taps.
        while (FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter) && taps < 4 * lines)
        {
            PlayerLoop.RunUntilIdle(2f);
            popup.OnBtnNext();
            taps++;
        }
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
        // Up to two taps per line accepts lines that take a second tap; fewer taps than lines
        // would mean lines were skipped.
        Assert.InRange(taps, lines, 2 * lines);
        Assert.False(tutorial.isTutorialPrologue);
    }

    [Fact]
    public void RowsWithoutATalkBoxGoOnAtATapAndAShownObjectIsGivenBackWhenItsRowCloses()
    {
        FillPlayer();
        // Two objects are named Guide: this one sits under a separate Page, and the other is
        // placed under the popup; the final assertions tell them apart by the alpha each ends
        // with.
        var guide = new GameObject("Guide");
        guide.transform.SetParent(new GameObject("Page").transform);
        var rows = TableData.Instance.GetTutorialChapterRaw().Values.Where(x => x.TutorialChapterIndex == 1 && x.StepGroupIndex == 1).ToList();
        // Edits the shared table rows in place. Row 0 loses its chat image, and rows 0 and 2 point
        // at a game-UI object named Missing that doesn't exist, which must not stop the chapter.
        rows[0].ChatImageId = 0;
        rows[0].TutorialObjectType = rows[2].TutorialObjectType = (int)eTutorialObjectType.Game_Ui;
        rows[0].TutorialObjectName = rows[2].TutorialObjectName = "Missing";
        rows[1].TutorialObjectType = (int)eTutorialObjectType.Tutorial_Ui;
        rows[1].TutorialObjectName = "Guide";
        TutorialManager.Instance.CheckTutorialChapter(1);
        var popup = FlowNavigationHelper.GetPopupViewController<Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
        // Parented to the open popup so the Tutorial_Ui row has a Guide object inside it; at the
        // end this object must be hidden at alpha 0 and still under the popup.
        var tutorialGuide = new GameObject("Guide");
        tutorialGuide.transform.SetParent(popup.transform);

        // Twelve taps at most, so a row that never advances leaves the popup open and fails the
        // assertion instead of looping forever.
        for (int taps = 0; taps < 12 && FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter); taps++)
        {
            PlayerLoop.RunUntilIdle(2f);
            popup.OnBtnNext();
        }
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
        Assert.Equal(1f, guide.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, tutorialGuide.GetComponent<CanvasGroup>().alpha);
        Assert.Same(popup.transform, tutorialGuide.transform.parent);
    }

    [Fact]
    public void TheRadarTutorialGoesOnOnlyOnTheConditionItWaitsFor()
    {
        FillPlayer();
        TutorialManager tutorial = TutorialManager.Instance;
        // Starting the radar tutorial at SelectMission opens the chapter popup; tapping through it
        // must leave the tutorial waiting on the radar condition.
        tutorial.SetTutorialPredatorRadar((int)eTutorialState.SelectMission);
        var popup = FlowNavigationHelper.GetPopupViewController<Popup_TutorialChapter>(ePopupUi.Popup_TutorialChapter);
        for (int i = 0; i < 6 && FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter); i++)
        {
            PlayerLoop.RunUntilIdle(2f);
            popup.OnBtnNext();
        }
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
        Assert.Equal((int)eTutorialNextConditionType.InGame_Predator_Radar, tutorial.nextTbTutorialChapter.NextStepConditionType);

        // A different condition must keep the popup closed; only the radar condition reopens it,
        // at step group 2.
        tutorial.CheckTutorialCondition(eTutorialNextConditionType.InGame_Success);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
        tutorial.CheckTutorialCondition(eTutorialNextConditionType.InGame_Predator_Radar);
        Assert.True(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
        Assert.Equal(2, tutorial.nowStepGroupIndex);
        Assert.True(tutorial.isTutorialPredatorRadar);
    }

    [Fact]
    public void ALevelUpAnnouncesEachFeatureItUnlocksInTurn()
    {
        FillPlayer();
        // The player is set to level 6 and the level-up starts from 1; the filter below takes
        // level-type unlocks above 1 and at most 6, the same span.
        GameIoc.PlayerViewModel.UpdatePlayer(new DorteTor.Service.Param.Player { nickname = "tester", level = 6, tier = 1, coin = 1000, hook = 30, bag_size = 50 });
        bool done = false;
        BF_PopupManager.PopupPlayerLevelUp(1, 1, () => done = true);
        FlowNavigationHelper.GetPopupViewController<Popup_LevelUp>(ePopupUi.Popup_LevelUp).BtnOk();

        // Levels 2 and 4 unlock features 1 and 2: one notice each, the last one records its feature.
        var unlocks = TableData.Instance.GetContentsunlockRaw().Values.Where(x => x.ContentsUnlockCondType == 1 && 1 < x.ContentsUnlockCondCount && x.ContentsUnlockCondCount <= 6).ToList();
        Assert.Equal(2, unlocks.Count);
        // Each pass checks that the callback hasn't run yet, then confirms the current notice; the
        // callback may run only after the last notice.
        for (int i = 0; i < unlocks.Count; i++)
        {
            Assert.False(done);
            var notice = FlowNavigationHelper.GetPopupViewController<Popup_MissionRewardReceiveNotify>(ePopupUi.Popup_MissionRewardReceiveNotify);
            notice.OnBtnOk();
            PlayerLoop.RunUntilIdle(1f);
        }
        Assert.True(done);
        Assert.Equal(unlocks.Max(x => x.ContentsCode), BF_Singleton<BF_DataManager>.Instance.unlockContentsType);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_MissionRewardReceiveNotify));
    }

    [Fact]
    public void ALevelUpToTheReviewLevelThatUnlocksNothingAsksForAReview()
    {
        FillPlayer();
        GameIoc.PlayerViewModel.UpdatePlayer(new DorteTor.Service.Param.Player { nickname = "tester", level = BF_Define.REVIEW_LEVEL, tier = 1, coin = 1000, hook = 30, bag_size = 50 });
        bool done = false;
        BF_PopupManager.PopupPlayerLevelUp(BF_Define.REVIEW_LEVEL - 1, 1, () => done = true);
        FlowNavigationHelper.GetPopupViewController<Popup_LevelUp>(ePopupUi.Popup_LevelUp).BtnOk();

        // With nothing unlocked at the review level, the callback has already run after OK, and
        // the lobby popup asks for a review instead of showing a notice.
        Assert.True(done);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_MissionRewardReceiveNotify));
        var review = FlowNavigationHelper.GetPopupViewController<Popup_Lobby>(ePopupUi.Popup_Lobby);
        Assert.Equal("낚시가 즐거우신가요? 스토어에 평가를 남겨 주세요.", Part<UnityEngine.UI.Text>(review, "textInfo").text);
    }

    [Fact]
    public void AChapterWithoutRowsOpensNothing()
    {
        // Chapter 99 has no table rows, so checking it must open no popup rather than fail.
        TutorialManager.Instance.CheckTutorialChapter(99);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_TutorialChapter));
    }

    [Fact]
    public void MissionIndexesAreUniqueAcrossTheMissionTables()
    {
        // The client keeps its missions by index alone and the reward request names only the index.
        TableData data = TableData.Instance;
        // Concatenates the keys of the four mission tables; a duplicate makes Distinct shorter.
        // For example, keys 10 and 11 in the stage table and 11 in the daily table give 3 keys
        // against 2 distinct ones.
        var indexes = data.Table<tb_MissionStage>().Keys.Concat(data.Table<tb_MissionSudden>().Keys)
            .Concat(data.Table<tb_MissionDaily>().Keys).Concat(data.Table<tb_MissionAchieve>().Keys).ToList();
        Assert.Equal(indexes.Count, indexes.Distinct().Count());
    }
}
