/*
 * Checks the fishing flow end to end by reading the text log the Player writes while it replays
 * command files. Run replays Jobs/fishing.txt once and keeps its output, which the constructor
 * checks for exceptions and trims to start at the first click on the lobby's fishing button. After
 * finds the n-th echo of a command and returns what it printed up to the next prompt, so each
 * assertion reads only one view. Jobs with their own command files replay them on a new account
 * through Play. FishingRuleTests instead drives the in-game screen directly to check refusals, the
 * radar and the stage map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service.Param;
using UnityEngine;
using Xunit;

// Jobs 9-20 as the Player plays them (Jobs/fishing.txt) against the server's stand-in on a new account:
// the stage map, the ready screen, three casts fought to the landing, the catch sold, kept, given away;
// a lost fish retried, lost again and given up. Jobs 15-17 each on a new account of their own
// (Jobs/fishing-NN.txt): a line broken over the limit, the partner's runaway brake, the predator radar;
// job 78's auto play (Jobs/autoplay-78.txt).
public class FishingJobTests : IClassFixture<FishingJobTests.Run>
{
    /// <summary>
    /// xUnit creates this fixture once and shares it with every fact of FishingJobTests, so the
    /// long replay runs a single time per test class.
    /// </summary>
    public sealed class Run
    {
        /// <summary>
        /// Whole log of the replay, including the steps before the fishing starts.
        /// </summary>
        public readonly string Output;

        public Run()
        {
            // StartTests is disposed right after the run, and only the captured text is kept.
            using (var start = new StartTests())
                Output = start.RunPlayer(Path.Combine(Jobs(), "fishing.txt"));
        }

        /// <summary>
        /// CallerFilePath supplies this source file's path, so the Jobs folder is found beside the
        /// test source whatever the working directory is.
        /// </summary>
        static string Jobs([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Jobs");
    }

    /// <summary>
    /// Replay output from the first fishing-button click onward, so every n passed to After counts
    /// from that point.
    /// </summary>
    private readonly string _output;

    public FishingJobTests(Run run)
    {
        // An exception anywhere in the replay fails every fact, even one printed before the
        // trimmed part.
        Assert.DoesNotContain("Exception", run.Output);
        // If the click is missing, IndexOf gives -1 and Substring throws, so a replay that never
        // reaches fishing fails here.
        _output = run.Output.Substring(run.Output.IndexOf("> click FlowNavigation/Page/Lobby_Ui/_fishingButton"));
    }

    /// <summary>The output of the n-th command that starts with the text (0 is the first).</summary>
    string After(string command, int n = 0) => After(_output, command, n);

    /// <summary>
    /// An echo line is "&gt; " plus the command plus a newline, so the trailing newline keeps "show
    /// X" from also matching "show X/child".
    /// </summary>
    static string After(string output, string command, int n = 0)
    {
        // Each pass searches from one character after the previous hit, so with n = 2 the third
        // pass lands on the third echo.
        int at = -1;
        for (int i = 0; i <= n; i++)
            at = output.IndexOf("> " + command + "\n", at + 1);
        // The command text is the assertion message, naming the echo that was not found.
        Assert.True(at >= 0, command);
        // The slice stops where the next prompt line begins, and the output of the last command
        // runs to the end.
        int end = output.IndexOf("\n> ", at + 1);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }

    /// <summary>The Player's output for a job's own command file (Jobs/fishing-NN.txt) on a new account, from the fishing on.</summary>
    static string Play(string jobFile) => StartTests.Play(jobFile, "click FlowNavigation/Page/Lobby_Ui/_fishingButton");

    /// <summary>
    /// Reads the number from a line such as textNowDistance: "31.2cm"; the invariant culture keeps
    /// the point as the decimal separator.
    /// </summary>
    static float Distance(string fishInfo) =>
        float.Parse(Regex.Match(fishInfo, "textNowDistance: \"([0-9.]+)cm\"").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void Job09_TheStageMapRefusesALockedStageAndStartsTheLakeWithItsMission()
    {
        // The second map view (n = 1) is the tier-2 stage, whose start button is disabled; the log
        // records the refused click on it.
        Assert.Contains("_textStageName: \"계곡\"\n  _textTier: \"T2\"", After("show FlowNavigation/Page/SelectMap_Ui", 1));
        Assert.Contains("_startButton: [button, not interactable]", After("show FlowNavigation/Page/SelectMap_Ui", 1));
        Assert.Contains("not interactable: FlowNavigation/Page/SelectMap_Ui/_startButton", _output);
        // The third map view lists the five fish that the later cast assertions accept.
        Assert.Contains("_textFishList: \"붕어, 잉어, 송어, 배스, 메기\"", After("show FlowNavigation/Page/SelectMap_Ui", 2));
        Assert.Contains("Text_Progress: \"(0 / 3)\"", After("show FlowNavigation/System/Popup_MissionStageInfo"));
        Assert.Contains("place_text: \"호수\"", After("show FlowNavigation/Page/InGame_Ui"));
    }

    [Fact]
    public void Job12_TheReadyScreenShowsHookCostGearRadarAndMission()
    {
        // The first InGame_Ui view is the ready screen before any cast: one hook per cast, full
        // durability, radar off and no mission progress.
        string ready = After("show FlowNavigation/Page/InGame_Ui");
        Assert.Contains("Text_needHookCount: \"1\"", ready);
        Assert.Contains("Text_Durability_1: \"<color=#FFFFFF>100</color>/100\"", ready);
        Assert.Contains("Text_RadarOnOff: \"꺼짐\"", ready);
        Assert.Contains("Text_stageMissionProgress: \"(0 / 3)\"", ready);
    }

    [Fact]
    public void Job13_14_TheCastBringsTheServersFishAndSpendsAHook()
    {
        string fish = After("show FlowNavigation/Page/InGame_Ui/fishInfo");
        Assert.Matches("textFishName: \"(붕어|잉어|송어|배스|메기)\"", fish);
        Assert.Contains("textMaxDistance: \"50.0cm\"", fish);
        // After the first cast the hook counter shows one of ten hooks spent.
        Assert.Contains("textHook: \"9/10\"", After("show BF_UiManager/topInfo"));
    }

    [Fact]
    public void Job15_TheReelBringsTheHookedFishToTheLanding()
    {
        // Each of the three casts in the main replay is reeled from within the 50cm maximum and
        // ends on a landing popup.
        for (int cast = 0; cast < 3; cast++)
        {
            Assert.True(Distance(After("show FlowNavigation/Page/InGame_Ui/fishInfo", cast)) <= 50f);
            Assert.Contains("fish_name_landing: \"", After("show FlowNavigation/Page/InGame_Ui/popupResult", cast));
        }
    }

    [Fact]
    public void Job15_AReelHeldOnALongCastBreaksTheLineOverTheLimit()
    {
        // The distance read from this replay must fall between 31.2 and 59cm. The result popup
        // then names a lost fish, has no landing, and offers a retry at the base cost of 100.
        string output = Play("fishing-15.txt");
        float reeled = Distance(After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo"));
        Assert.InRange(reeled, 31.2f, 59f);
        string lost = After(output, "show FlowNavigation/Page/InGame_Ui/popupResult");
        Assert.Matches("fish_name_fail: \"(붕어|잉어|송어|배스|메기)\"", lost);
        Assert.DoesNotContain("fish_name_landing", lost);
        Assert.Contains("Text_retry_cost_count: \"100\"", lost);
    }

    [Fact]
    public void Job16_ThePartnersSkillStartsARunawayAPerfectBrakeStunsTheFish()
    {
        string output = Play("fishing-16.txt");
        // Refusals are logged as "reason: path", so no such line means every press of the skill
        // button was accepted.
        Assert.DoesNotContain(": FlowNavigation/Page/InGame_Ui/partnerInfo/activeSkillInfo/buttonActiveSkill", output);
        Assert.Contains("brakeBar\n  textPinMoveTime: \"\"", After(output, "show FlowNavigation/Page/InGame_Ui/brakeBar"));
        // The leading newline requires stunObj to be printed as a line of its own in the show
        // output.
        Assert.Contains("\nstunObj", After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo/stunObj"));
        Assert.Matches("fish_name_landing: \"(붕어|잉어|송어|배스|메기)\"", After(output, "show FlowNavigation/Page/InGame_Ui/popupResult"));
    }

    [Fact]
    public void Job17_TheRadarBringsAPredatorThatSwallowsTheBaitAndIsLanded()
    {
        string output = Play("fishing-17.txt");
        // The popup lists the radar at 100% detection for 100 coins, and the ready screen on the
        // river stage then shows it switched on.
        string radar = After(output, "show FlowNavigation/Popup/InGame_PopupRadar");
        Assert.Contains("txtRadarName: \"레이더\"\n      txtRadarRate: \"탐지율 100%\"\n      txtDefaultCost: \"x100\"", radar);
        string ready = After(output, "show FlowNavigation/Page/InGame_Ui");
        Assert.Contains("place_text: \"강\"", ready);
        Assert.Contains("Text_RadarRateInfo: \"100%\"\n  Text_RadarCost: \"x100\"\n  Text_RadarOnOff: \"켜짐\"", ready);
        Assert.Contains("textFishName: \"메기\"", After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo"));
        string landed = After(output, "show FlowNavigation/Page/InGame_Ui/popupResult");
        Assert.Contains("fish_name_landing: \"메기\"", landed);
        Assert.Contains("info: \"predt\"", landed);
        int price = int.Parse(Regex.Match(landed, "Text_ResultValueSellPrice: \"([0-9]+)\"").Groups[1].Value);
        // Coins start at 3500, the radar takes 100 and the sale adds the landed price: a price of
        // 240 gives 3,640, written with a thousands separator by N0.
        Assert.Contains("textCoin: \"" + (3500 - 100 + price).ToString("N0", CultureInfo.InvariantCulture) + "\"", After(output, "show BF_UiManager/topInfo"));

        // The ticket cast spends the one radar ticket (no coins): the radar is off after it and the ticket no longer
        // offered; paid in coins it still casts; the partner rod stays.
        Assert.Contains("Text_RadarOnOff: \"꺼짐\"", After(output, "show FlowNavigation/Page/InGame_Ui/Text_RadarOnOff"));
        string spent = After(output, "show FlowNavigation/Popup/InGame_PopupRadar/content/slot0");
        Assert.Contains("txtTicketCountInfo: \"<color=#FF0000>0</color>/1\"", spent);
        Assert.DoesNotContain("btnTicket", spent);
        // A show of the single price text prints one line, and the value sits between its first
        // pair of quotes.
        int ticketCast = int.Parse(After(output, "show FlowNavigation/Page/InGame_Ui/popupResult/popupSuccess/resultStageObj/Text_ResultValueSellPrice").Split('"')[1]);
        int coinCast = int.Parse(After(output, "show FlowNavigation/Page/InGame_Ui/popupResult/popupSuccess/resultStageObj/Text_ResultValueSellPrice", 1).Split('"')[1]);
        // Only the coin-paid cast subtracts another 100. With prices 240, 300 and 200 the counter
        // reads 3,400 + 240 + 300 + 200 = 4,140.
        Assert.Contains("textCoin: \"" + (3500 - 100 + price + ticketCast - 100 + coinCast).ToString("N0", CultureInfo.InvariantCulture) + "\"", After(output, "show BF_UiManager/topInfo", 1));
        Assert.Contains("PartnerRodCount: \"1/1\"", After(output, "show FlowNavigation/Popup/Popup_PartnerFishing/PartnerRodCount"));

        // The predator that got away is retried: the 메기 itself is fought and landed (job 20).
        Assert.Contains("fish_name_fail: \"메기\"", After(output, "show FlowNavigation/Page/InGame_Ui/popupResult", 1));
        // The retried fight starts again at full health.
        Assert.Contains("textFishName: \"메기\"\n  textHp: \"100%\"", After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo", 1));
        Assert.Contains("fish_name_landing: \"메기\"", After(output, "show FlowNavigation/Page/InGame_Ui/popupResult", 2));
    }

    [Fact]
    public void Job78_AutoPlayFishesOnItsOwnUntilStopOrTheLastHook()
    {
        string output = Play("autoplay-78.txt");
        // These two views are shown several times, and their indexes follow the auto play before
        // its start, while it runs, after the stop and after the hooks run out.
        const string STOP = "show FlowNavigation/Page/InGame_Ui/uiButtons_Fishing", HOOKS = "show BF_UiManager/topInfo";
        Assert.DoesNotContain("Button_StopAuto", After(output, STOP));
        Assert.Contains("Button_StopAuto: [button]", After(output, STOP, 1));
        Assert.DoesNotContain("Button_StopAuto", After(output, STOP, 2));
        // At least one fish shown during the auto play got away.
        Assert.Matches("fish_name_fail: \"(붕어|잉어|송어|배스|메기)\"", After(output, "show FlowNavigation/Page/InGame_Ui/popupResult"));
        // The hook counter goes 9, 3 and 0 out of 10, so the auto play keeps casting until no hook
        // is left.
        Assert.Contains("textHook: \"9/10\"", After(output, HOOKS));
        Assert.Contains("textHook: \"3/10\"", After(output, HOOKS, 1));
        Assert.Contains("textHook: \"0/10\"", After(output, HOOKS, 2));
        // With no hooks left a system popup opens, and the stop button is gone because the auto
        // play has ended.
        Assert.Contains("textInfo: \"훅이(가) 부족합니다. 구매하시겠습니까?\"", After(output, "show FlowNavigation/System"));
        Assert.DoesNotContain("Button_StopAuto", After(output, STOP, 3));
        // The first tank full, the third catch is kept in the coral tank bought before.
        string tanks = After(output, "show FlowNavigation/Page/FishTank_Ui/TankList");
        // Each tank row prints its fill count just before its name: the basic tank is full at 5/5
        // and the coral tank holds one fish.
        Assert.Contains("\"5/5\"\n      textFishTankName: \"기본 어항\"", tanks);
        Assert.Contains("\"1/5\"\n      textFishTankName: \"산호 어항\"", tanks);
    }

    [Fact]
    public void Job18_TheLandingShowsTheFishItsSizeAndTheRecords()
    {
        for (int cast = 0; cast < 3; cast++)
        {
            // Every landing prints a fish name, a length with two decimals and the account's
            // nickname on the record.
            string result = After("show FlowNavigation/Page/InGame_Ui/popupResult", cast);
            Assert.Matches("fish_name_landing: \"(붕어|잉어|송어|배스|메기)\"", result);
            Assert.Matches("fish_length_label: \"[0-9]+\\.[0-9]{2}\"", result);
            Assert.Contains("textNickName: \"tempName1\"", result);
        }
        // The first landing is marked as a new record.
        Assert.Contains("info: \"new\"", After("show FlowNavigation/Page/InGame_Ui/popupResult"));
    }

    [Fact]
    public void Job19_TheCatchIsSoldKeptOrGivenToThePartner()
    {
        // The first popup after the landings is the sale notice with the first cast's price and no
        // partner line. The second is the tank notice, and the third reports partner experience.
        string sold = After("show FlowNavigation/Popup");
        string price = Regex.Match(After("show FlowNavigation/Page/InGame_Ui/popupResult"), "Text_ResultValueSellPrice: \"([0-9]+)\"").Groups[1].Value;
        Assert.Contains("textInfo: \"물고기를 판매했습니다.\"\n    price: \"" + price + "\"", sold);
        Assert.DoesNotContain("textPartner", sold);
        // AllowThousands reads the comma. For a price of 240 the counter must show at least 3,240;
        // it is checked as a lower bound because the other casts also change the coins.
        int coin = int.Parse(Regex.Match(After("show BF_UiManager/topInfo"), "textCoin: \"([0-9,]+)\"").Groups[1].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        Assert.True(coin >= 3000 + int.Parse(price), coin.ToString());
        Assert.Contains("textInfo: \"물고기를 어항에 넣었습니다.\"", After("show FlowNavigation/Popup", 1));
        Assert.Contains("textPartnerExp: \"", After("show FlowNavigation/Popup", 2));
    }

    [Fact]
    public void Job20_ALostFishIsRetriedAtARisingCostThenGivenUp()
    {
        // Results 3 and 4 come after the three landings: they are the loss and the retried loss of
        // the same fish, with the retry cost doubling from 100 to 200.
        string lost = After("show FlowNavigation/Page/InGame_Ui/popupResult", 3);
        string again = After("show FlowNavigation/Page/InGame_Ui/popupResult", 4);
        Assert.Contains("Text_retry_cost_count: \"100\"", lost);
        Assert.DoesNotContain("fish_name_landing", lost);
        Assert.Contains("textInfo: \"같은 물고기에 다시 도전하시겠습니까?\"", After("show FlowNavigation/System"));
        Assert.Contains("Text_retry_cost_count: \"200\"", again);
        string fish = Regex.Match(lost, "fish_name_fail: \"([^\"]+)\"").Groups[1].Value;
        Assert.Contains("fish_name_fail: \"" + fish + "\"", again);
        // The last InGame_Ui view is the ready screen after giving up, and it still asks for one
        // hook per cast.
        string ready = _output.Substring(_output.LastIndexOf("> show FlowNavigation/Page/InGame_Ui\n"));
        Assert.Contains("Text_needHookCount: \"1\"", ready);
    }
}

// The rules the casts rest on, on the game's own fishing screen.
public class FishingRuleTests : GameScene
{
    /// <summary>
    /// Sets stage mode for the stage at listIndex in the stage table's list, saves it as the last
    /// stage played, loads the InGame scene, runs frames until idle and returns the in-game page.
    /// </summary>
    static FF_InGame_Ui EnterStage(int listIndex = 1)
    {
        BF_DataManager data = BF_Singleton<BF_DataManager>.Instance;
        data.inGameType = BF_Enum.eInGameType.Stage;
        data.isInGameStartSunglasses = false;
        data.playerData.SetStageData(TableData.Instance.GetStageToList()[listIndex]);
        data.playerData.SaveLastPlayStageListIndex(listIndex);
        FlowNavigationHelper.ChangeScene(eScene.InGame);
        PlayerLoop.RunUntilIdle(5f);
        return FlowNavigationHelper.GetPageViewController<FF_InGame_Ui>(ePageUi.InGame_Ui);
    }

    /// <summary>The cast stayed at its ready state and a refusal popup opened (closed again here).</summary>
    static void Refused(FF_InGame_Ui ui)
    {
        // A refusal leaves the status at Cast_ready. Popping the popup lets the next attempt in
        // the same test start without one.
        Assert.Equal(eInGameStatus.Cast_ready, ui.GetStatus());
        Assert.True(FlowNavigation.Instance.Has(FlowNavigation.UiLayer.System, "Popup"));
        FlowNavigationHelper.Pop(FlowNavigation.UiLayer.System);
        Assert.False(FlowNavigation.Instance.Has(FlowNavigation.UiLayer.System, "Popup"));
    }

    [Fact]
    public void ACastIsRefusedWithoutHooksWithBrokenGearOrWithFullTanks()
    {
        // Each case starts from FillPlayer and breaks a single condition: zero hooks, an equipped
        // item at durability 0, or a represented tank with no slots.
        FillPlayer();
        FF_InGame_Ui ui = EnterStage();

        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, coin = 1000, hook = 0, bag_size = 50 });
        ui.OnBtnStartFishing();
        Refused(ui);

        FillPlayer();
        GameIoc.InventoryViewModel.UpdateItems(new List<Item> { new Item { idx = 1, item_idx = 1101, item_type = 1, count = 1, durability = 0, is_equip = true } });
        ui.OnBtnStartFishing();
        Refused(ui);

        FillPlayer();
        GameIoc.ViewModel.GetInstance<FishTankViewModel>().UpdateFishTanks(new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 0 } });
        ui.OnBtnStartFishing();
        Refused(ui);

        FillPlayer();
        // With nothing broken, the cast moves on to Cast_pinMove.
        ui.OnBtnStartFishing();
        Assert.Equal(eInGameStatus.Cast_pinMove, ui.GetStatus());
    }

    [Fact]
    public void TheRadarIsOnOnlyWhileItsCoinsCanBePaid()
    {
        FillPlayer();
        FF_InGame_Ui ui = EnterStage();
        // The stage's radar state, read again after each step below.
        PredatorRadarData radar = BF_Singleton<BF_DataManager>.Instance.playerData.GetPredatorRadar(ui.tbStage.Index);

        // With 50 coins the use is refused: the radar stays off and a system popup opens.
        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, coin = 50, hook = 30, bag_size = 50 });
        ui.OnBtnRadarSetting();
        PlayerLoop.RunUntilIdle(2f);
        InGame_PopupRadar popup = UnityEngine.Object.FindObjectOfType<InGame_PopupRadar>();
        InGame_RadarInfo slot = popup.transform.Find("content/slot0").GetComponent<InGame_RadarInfo>();
        slot.OnBtnUse();
        Assert.False(radar.active);
        Assert.True(FlowNavigation.Instance.Has(FlowNavigation.UiLayer.System, "Popup"));
        FlowNavigationHelper.Pop(FlowNavigation.UiLayer.System);

        // After a refill the same slot turns the radar on, paid in gold, and cancelling the popup
        // keeps that choice.
        FillPlayer();
        slot.OnBtnUse();
        popup.OnBtnCancel();
        Assert.True(radar.active);
        Assert.Equal(BF_Enum.eRadarCostType.Gold, radar.selectRadarCostType);

        // Opening the popup again with 50 coins and cancelling it switches the radar off.
        GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 1, tier = 1, coin = 50, hook = 30, bag_size = 50 });
        ui.OnBtnRadarSetting();
        PlayerLoop.RunUntilIdle(2f);
        UnityEngine.Object.FindObjectOfType<InGame_PopupRadar>().OnBtnCancel();
        Assert.False(radar.active);
    }

    [Fact]
    public void TheRadarOpensWithBothItsRadarsOnTheSecondTiersStage()
    {
        FillPlayer();
        // List index 3 is stage 103 on the second tier, and its second radar slot costs 200.
        FF_InGame_Ui ui = EnterStage(3);
        Assert.Equal(103, ui.tbStage.Index);
        ui.OnBtnRadarSetting();
        PlayerLoop.RunUntilIdle(2f);
        InGame_PopupRadar popup = UnityEngine.Object.FindObjectOfType<InGame_PopupRadar>();
        Assert.Equal("x200", popup.transform.Find("content/slot1/txtDefaultCost").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheStageMapKeepsToItsListAndALockedStageDoesNotStart()
    {
        FillPlayer();
        var map = FlowNavigationHelper.PushPage<SelectMap_Ui>(ePageUi.SelectMap_Ui);
        // Out-of-range indexes are clamped to the list: -5 becomes 0 and 99 becomes the last
        // index.
        map.OnBtnSelectStage(-5);
        Assert.Equal(0, map.nowSelectStageListIndex);
        map.OnBtnSelectStage(99);
        Assert.Equal(TableData.Instance.GetStageToList().Count - 1, map.nowSelectStageListIndex);

        // Stage index 3 needs tier 2. Starting it leaves the saved last stage unchanged and no
        // InGame object appears.
        map.OnBtnSelectStage(3);
        Assert.Equal(2, TableData.Instance.GetStageToList()[3].TierMatch);
        map.OnBtnStart();
        PlayerLoop.RunUntilIdle(2f);
        Assert.NotEqual(3, BF_Singleton<BF_DataManager>.Instance.playerData.LoadLastPlayStageListIndex());
        Assert.Null(GameObject.Find("InGame"));
    }
}
