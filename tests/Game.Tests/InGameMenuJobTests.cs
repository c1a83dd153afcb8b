/*
 * Plays five in-game job scripts through StartTests.Play and reads the output with
 * StartTests.After, which cuts the text at a given show or call command. Most asserts therefore
 * look only at the dump that follows one command, not at the whole run. A command shown more than
 * once is picked by the n argument: the tests pass 1 and 2 for the later showings of the same
 * path. The nested Rules class builds tier lock overlays directly on GameScene's clean state and
 * reads their prefab fields with Part.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 10, 11 and 21-23 as the Player plays them (Jobs/ingame-NN.txt), each on a new account against the
// server's stand-in: a tier unlocked early, a tutorial chapter from the stage map, the pause, the in-game
// menu and the in-game settings.
public class InGameMenuJobTests
{
    /// <summary>
    /// Takes the script file name whole and passes null as the first command, unlike the gear and
    /// bag jobs, which name one.
    /// </summary>
    static string Play(string file, int level = 1) => StartTests.Play(file, null, level);

    /// <summary>
    /// Forwards to StartTests.After, with n choosing which showing of the same command is read.
    /// </summary>
    static string After(string output, string command, int n = 0) => StartTests.After(output, command, n);

    [Fact]
    public void Job10_ShortOfCoralTheUnlockWaitsThenPaidItLiftsTheLocksOfTierTwo()
    {
        // The job plays at level 1, so the tier-two lock asks for 100 coral and names Lv 10.
        string output = Play("ingame-10.txt");
        Assert.Contains("_currencyAmount: \"100\"\n  _needLv: \"Lv 10\"", After(output, "show FlowNavigation/Page/Shop_Ui/ItemGroup/List/content/Cell0/_tierLocked"));
        // The confirm popup's ok button is not interactable while the coral is short.
        Assert.Contains("_okButton: [button, not interactable] \"열기\"", After(output, "show FlowNavigation/Popup/Popup_ConfirmConsumption"));
        Assert.Contains("not interactable: FlowNavigation/Popup/Popup_ConfirmConsumption/_okButton", output);
        // Coral reads 110 before paying and 10 after, on the second showing of the top bar (110 −
        // 100 = 10).
        Assert.Contains("textCoral: \"110\"", After(output, "show BF_UiManager/topInfo/textCoral"));
        // The notice is looked for after the first show of the whole popup layer, where the
        // newline keeps longer paths from matching.
        Assert.Contains("2티어가 열렸어요!", After(output, "show FlowNavigation/Popup\n"));
        // After the unlock, the shop's first row has neither the lock overlay nor any
        // non-interactable control.
        string row = After(output, "show FlowNavigation/Page/Shop_Ui/ItemGroup/List/content/Cell0\n");
        Assert.DoesNotContain("_tierLocked", row);
        Assert.DoesNotContain("not interactable", row);
        Assert.Contains("textCoral: \"10\"", After(output, "show BF_UiManager/topInfo/textCoral", 1));
        Assert.Contains("_textTier: \"T2\"", After(output, "show FlowNavigation/Page/SelectMap_Ui"));
        Assert.Contains("_startButton: [button]\n", After(output, "show FlowNavigation/Page/SelectMap_Ui"));
    }

    [Fact]
    public void Job11_TheFirstChapterStartsTheTutorialInGameWithTheSunglasses()
    {
        string output = Play("ingame-11.txt");
        // The chapter list is read from the tutorial info show onward. The first chapter is
        // selectable, while the second chapter's select button is not.
        string chapters = After(output, "show FlowNavigation/Page/SelectMap_Ui/_tutorialInfo");
        Assert.Contains("textTitle: \"첫 낚시\"\n    btnSelect: [button]\n", chapters);
        Assert.Contains("not interactable: FlowNavigation/Page/SelectMap_Ui/_tutorialInfo/Chapter2/btnSelect", output);
        // The first GetStatus call returns Fishing_Hifive and the second returns Cast_ready, so
        // the tutorial passes through the high five before the cast.
        Assert.Contains("= Fishing_Hifive", After(output, "call FlowNavigation/Page/InGame_Ui GetStatus"));
        Assert.Contains("= Cast_ready", After(output, "call FlowNavigation/Page/InGame_Ui GetStatus", 1));
        Assert.Contains("place_text: \"연습 낚시터\"", output);
        // The tutorial's story text appears on the second show of the popup layer.
        Assert.Contains("textStory: \"낚시 버튼을 눌러 낚싯대를 던져 보세요.\"", After(output, "show FlowNavigation/Popup\n", 1));
    }

    [Fact]
    public void Job21_PauseFreezesTheFightAndGivingUpReloadsTheStageWhereTheCupRefusesLevelOne()
    {
        // The script pauses during the fight and reads the fish info twice.
        string output = Play("ingame-21.txt");
        // Paused after the second press (the bite's random time leaves the fish nearer or farther), and 5 s later.
        string paused = After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo");
        string later = After(output, "show FlowNavigation/Page/InGame_Ui/fishInfo", 1);
        // The distance is taken from the paused dump with a regex. An empty match fails at once,
        // so the later Contains cannot pass on an empty string.
        string distance = System.Text.RegularExpressions.Regex.Match(paused, "textNowDistance: \"[0-9.]+cm\"").Value;
        Assert.NotEqual("", distance);
        // The same distance five seconds later shows that the pause froze the fight.
        Assert.Contains(distance, later);
        Assert.Contains("Popup_InGameSettingUi", After(output, "show FlowNavigation/Popup\n"));
        // The result view no longer carries the paused distance.
        Assert.DoesNotContain(distance, After(output, "show FlowNavigation/Page/InGame_Ui/popupResult"));
        // Giving up first asks for confirmation in a system popup. After that the ready view's
        // start button returns, and the cup page's join button is refused at level 1.
        Assert.Contains("textInfo: \"낚시를 포기하시겠습니까?\"", After(output, "show FlowNavigation/System/Popup"));
        Assert.Contains("Button_Start: [button]", After(output, "show FlowNavigation/Page/InGame_Ui/uiButtons_Ready/Button_Start"));
        Assert.Contains("_joinButton: [button, not interactable]", After(output, "show FlowNavigation/Page/MasterCup_Ui/_joinButton"));
    }

    [Fact]
    public void Job22_TheMenuLeadsToEachPageAndBackToTheLobbyStageMapAndCup()
    {
        // Level 10 is passed here. The menu's cup button is inactive at first and active on the
        // menu's second showing.
        string output = Play("ingame-22.txt", 10);
        Assert.Contains("InGame_PopupMenu\n    btnSelectMap: [button]", After(output, "show FlowNavigation/Popup\n"));
        Assert.Contains("not active: FlowNavigation/Popup/InGame_PopupMenu/btnMasterCup", output);
        // For the bag and the shop, only the opening of the label is checked, so any count or
        // speech text passes. The partner, collection, tank and map pages are checked by name.
        Assert.Contains("Text_TotalItemCount: \"", After(output, "show FlowNavigation/Page/Inventory_Ui/Text_TotalItemCount"));
        Assert.Contains("_textSpeech: \"", After(output, "show FlowNavigation/Page/Shop_Ui/_textSpeech"));
        Assert.Contains("_textPartnerName: \"미오\"", After(output, "show FlowNavigation/Page/Partner_Ui"));
        Assert.Contains("_textStageName: \"호수\"", After(output, "show FlowNavigation/Page/Collection_Ui"));
        Assert.Contains("textFishTankName: \"기본 어항\"", After(output, "show FlowNavigation/Page/FishTank_Ui/TankList"));
        // The menu's return paths are checked in turn: back in the fishing view, then the stage
        // map, then the lobby's fishing button.
        Assert.Contains("place_text: \"호수\"", After(output, "show FlowNavigation/Page/InGame_Ui/place_text"));
        Assert.Contains("_textStageName: \"호수\"", After(output, "show FlowNavigation/Page/SelectMap_Ui/_textStageName"));
        Assert.Contains("_fishingButton: [button]", After(output, "show FlowNavigation/Page/Lobby_Ui/_fishingButton"));
        Assert.Contains("InGame_PopupMenu\n    btnMasterCup: [button]", After(output, "show FlowNavigation/Popup\n", 1));
        Assert.Contains("_textStatus: \"IN_PROGRESS\"", After(output, "show FlowNavigation/Page/MasterCup_Ui/_textStatus"));
    }

    [Fact]
    public void Job23_TheSettingsFlipEachPairAndFeetReachTheReelAndTheFight()
    {
        string output = Play("ingame-23.txt");
        // The first settings dump has every On button and the centimetre unit. The second has all
        // of them flipped to Off and feet, and the third has the sound effect back on.
        Assert.Contains("Button_SoundBgmOn: [button]\n  Button_SoundEffectOn: [button]\n  Vibration\n    Button_VibrationOn: [button]\n  Button_DistanceUnitCm: [button]", After(output, "show FlowNavigation/Popup/Popup_InGameSettingUi"));
        Assert.Contains("Button_SoundBgmOff: [button]\n  Button_SoundEffectOff: [button]\n  Vibration\n    Button_VibrationOff: [button]\n  Button_DistanceUnitFt: [button]", After(output, "show FlowNavigation/Popup/Popup_InGameSettingUi", 1));
        Assert.Contains("Button_SoundEffectOn: [button]", After(output, "show FlowNavigation/Popup/Popup_InGameSettingUi", 2));
        // With feet chosen, the reel distance and the fight's max distance both read 1.6ft.
        Assert.Contains("textDistance: \"1.6ft\"", After(output, "show InGame/rod/reelDistanceInfo"));
        // The fight text runs from the start-fishing call to the end of the output. With vibration
        // off, none of it may mention getSystemService.
        string fight = output.Substring(output.IndexOf("> call FlowNavigation/Page/InGame_Ui OnBtnStartFishing"));
        Assert.Contains("textMaxDistance: \"1.6ft\"", fight);
        Assert.DoesNotContain("getSystemService", fight);
    }

    // The lock overlay's rules (ListUnitTierLocked): the price falls with the level; only the next tier, unbarred, can be paid.
    public class Rules : GameScene
    {
        [Fact]
        public void TheUnlockPriceFallsWithTheLevelAndABarredTierOnlyExplains()
        {
            // At level 5 the tier-two price is 55, which is more than the 40 coral held, so the
            // amount is drawn in red.
            GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 5, tier = 1, coral = 40 });
            var next = new GameObject("T2").AddComponent<ListUnitTierLocked>();
            next.Setup(2, ListUnitTierLocked.OwnerType.Shop);
            Text price = Part<Text>(next, "_currencyAmount");
            Assert.Equal("55", price.text);
            Assert.Equal(Color.red, price.color);
            // Clicking unlock opens the confirm popup, and its ok button stays non-interactable
            // while coral is short. The popup is then popped so the later check for a confirm
            // popup starts empty.
            Part<Button>(next, "_unlockButton").onClick.Invoke();
            PlayerLoop.RunUntilIdle(1f);
            var confirm = FlowNavigationHelper.GetPopupViewController<Popup_ConfirmConsumption>(ePopupUi.Popup_ConfirmConsumption);
            Assert.False(Part<Button>(confirm, "_okButton").interactable);
            FlowNavigationHelper.Pop(confirm);
            PlayerLoop.RunUntilIdle(1f);
            // At level 12 the same overlay set up again reads 0, so the price keeps falling with
            // the level down to zero.
            GameIoc.PlayerViewModel.UpdatePlayer(new Player { nickname = "tester", level = 12, tier = 1, coral = 40 });
            next.Setup(2, ListUnitTierLocked.OwnerType.Shop);
            Assert.Equal("0", price.text);

            // With the player at tier 1, tier 3 is not the next tier. Its price is hidden, and
            // clicking it opens no confirm popup.
            var barred = new GameObject("T3").AddComponent<ListUnitTierLocked>();
            barred.Setup(3, ListUnitTierLocked.OwnerType.Shop);
            Assert.False(Part<Text>(barred, "_currencyAmount").gameObject.activeSelf);
            Part<Button>(barred, "_unlockButton").onClick.Invoke();
            PlayerLoop.RunUntilIdle(1f);
            Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_ConfirmConsumption));
            // The notice is read straight from the System layer's popup and compared with the
            // localized Tier_Unlock_Ban text.
            Text notice = GameObject.Find("FlowNavigation").transform.Find("System/Popup/textInfo").GetComponent<Text>();
            Assert.Equal(BF_Localization.Instance.GetText("Tier_Unlock_Ban", eTextCategory.Tier), notice.text);
        }
    }
}
