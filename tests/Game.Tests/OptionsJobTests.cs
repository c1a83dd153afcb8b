/*
 * Drives the options popup, the language and support popups, the account link, the push setting, a
 * withdrawn account's login and the fish book inside a GameScene, and checks two Player
 * transcripts. Small helpers find a named descendant, inactive ones included, and read its Text or
 * Toggle. StartServer copies the resources to a temporary folder with a free port, points
 * Resources at the copy and starts the server process. The withdrawn-account test restores the
 * original path when it ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 69-72: options, the withdrawn account's notice, my profile, the fish book.
public class OptionsJobTests : GameScene
{
    /// <summary>
    /// Passing true includes inactive objects; First throws when no descendant has the name, so a
    /// wrong name fails the test right away.
    /// </summary>
    static Transform Child(Component root, string name) =>
        root.GetComponentsInChildren<Transform>(true).First(t => t.name == name);

    static string TextOf(Component root, string name) => Child(root, name).GetComponent<Text>().text;

    static Toggle ToggleOf(Component root, string name) => Child(root, name).GetComponent<Toggle>();

    static OptionViewController OpenOption()
    {
        var option = FlowNavigationHelper.PushPopup<OptionViewController>(ePopupUi.Popup_Option);
        PlayerLoop.RunUntilIdle(1f);
        return option;
    }

    static T Popup<T>(ePopupUi popup) where T : class => FlowNavigationHelper.GetPopupViewController<T>(popup);

    [Fact]
    public void OptionSwitchesLanguageAndUnitAreSavedForTheNextStart()
    {
        FillPlayer();
        var option = OpenOption();
        // Each switch must start on and is turned off through its Toggle, so the change passes
        // through the toggle's value-changed handling.
        foreach (string name in new[] { "_toggleMusic", "_toggleSound", "_togglePush", "_toggleVibration", "_toggleUnitMeter" })
        {
            Assert.True(ToggleOf(option, name).isOn);
            ToggleOf(option, name).isOn = false;
        }
        option.OnBtnOption("Button_Language");
        var language = Popup<Popup_Language>(ePopupUi.Popup_Language);
        // Index 5 only previews Korean in the popup; index 1 is the choice confirmed with OK, and
        // it shows as English.
        language.OnBtnSelectLanguage(5);
        Assert.Equal("Korean", TextOf(language, "_textSelectLanguage"));
        language.OnBtnSelectLanguage(1);
        language.OnBtnOk();
        PlayerLoop.RunUntilIdle(1f);
        Assert.Equal("English", TextOf(option, "_textLanguage"));
        option.OnBtnClose();

        // Reads the PlayerPrefs file from disk, so this checks what was written to the file, not
        // what is held in memory.
        JObject saved = JObject.Parse(File.ReadAllText(PlayerPrefs.FilePath));
        foreach (string key in new[] { "Sound_BGM", "Sound_Effect", "KEY_PUSH_ON_OFF", "Vibration" })
            Assert.Equal(0, (int)saved[key]);
        // Turning off the meter toggle stores ft as the distance unit.
        Assert.Equal((int)BF_Enum.eUnitType.ft, (int)saved["DistanceUnitType"]);
        Assert.Equal(1, (int)saved["Language"]);

        // The reopened popup sets its toggles from the saved values.
        option = OpenOption();
        Assert.False(ToggleOf(option, "_toggleMusic").isOn);
        Assert.False(ToggleOf(option, "_toggleUnitMeter").isOn);
    }

    [Fact]
    public void SupportClosesItsPopupAndTheAccountLinkFirstSignsInTheDevicesAccount()
    {
        var option = OpenOption();
        option.OnBtnOption("Button_Cs");
        Popup<Popup_Cs>(ePopupUi.Popup_Cs).OnBtnSupport();
        // OnBtnSupport closes its popup, so looking it up again gives null.
        Assert.Null(Popup<Popup_Cs>(ePopupUi.Popup_Cs));

        option.OnBtnOption("Button_Google");
        var warning = Popup<Popup_Lobby>(ePopupUi.Popup_Lobby);
        Assert.Equal(BF_Localization.Instance.GetText("Option_Login_Warning", eTextCategory.Option), TextOf(warning, "textInfo"));
        warning.OnBtnOk();
        PlayerLoop.RunUntilIdle(1f);
        // After OK on the warning, the device account is signed in: it is no longer a guest, and
        // its player id starts with local-.
        Assert.False(PlatformService.Instance.Game.IsGuestUser);
        Assert.StartsWith("local-", PlatformService.Instance.Game.PlayerId);
    }

    [Fact]
    public void PushIsAskedAgainOnlyWhenItChanges()
    {
        var option = OpenOption();
        var vm = Child(option, "_optionVm").GetComponent<OptionViewModel>();
        // Setting push to 1 while it is already on shows no popup; turning it off shows a system
        // popup whose text begins with today's date.
        vm.SetPushEnable(1);
        Assert.Null(FlowNavigation.Instance.Get<BasePopup>(FlowNavigation.UiLayer.System, "Popup"));

        vm.SetPushEnable(0);
        var notice = FlowNavigation.Instance.Get<BasePopup>(FlowNavigation.UiLayer.System, "Popup");
        Assert.NotNull(notice);
        Assert.StartsWith(BF_Util.GetNowDateTime(true).ToString("yyyy-MM-dd"), TextOf(notice, "textInfo"));
        Assert.False(BF_Platform.Instance.LoadPushOnOff());
    }

    [Fact]
    public void TheSameLanguageChosenAgainChangesNothing()
    {
        var option = OpenOption();
        option.OnBtnOption("Button_Language");
        var language = Popup<Popup_Language>(ePopupUi.Popup_Language);
        // Index -1 keeps the current language, so OK closes the popup without changing BF_App's
        // language or writing a Language key.
        language.OnBtnSelectLanguage(-1);
        language.OnBtnOk();
        Assert.Null(Popup<Popup_Language>(ePopupUi.Popup_Language));
        Assert.Equal(0, BF_App.Instance.language);
        Assert.False(PlayerPrefs.HasKey("Language"));
    }

    /// <summary>
    /// The server stand-in in its own process, on a free port written into a copy of the resources
    /// the game then reads (a network service left by an earlier test still knows the old address).
    /// </summary>
    internal static Process StartServer()
    {
        // The port is rewritten only in the copy, so the source resources keep :7480 while the
        // copied ServerSetting.json gets the free port.
        int port = StartTests.FreePort();
        string dir = Directory.CreateTempSubdirectory("res").FullName;
        StartTests.CopyDirectory(Resources.RootPath, dir);
        string setting = Path.Combine(dir, "ServerSetting.json");
        File.WriteAllText(setting, File.ReadAllText(setting).Replace(":7480", ":" + port));
        Resources.RootPath = dir;
        foreach (NetworkService left in UnityEngine.Object.FindObjectsOfType<NetworkService>())
            UnityEngine.Object.DestroyImmediate(left.gameObject);

        var start = new ProcessStartInfo("dotnet") { RedirectStandardError = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
        start.ArgumentList.Add(dir);
        Process server = Process.Start(start);
        // Blocks until the server reports it is listening, with 60000 as the limit passed, so no
        // request is sent earlier.
        StartTests.AwaitListening(server, 60000);
        return server;
    }

    [Fact]
    public void AWithdrawnAccountGetsItsNoticeAtTheNextLogin()
    {
        string resources = Resources.RootPath;
        // The finally kills the server and restores the resource path even when an assertion
        // fails, so later tests read the original resources.
        using (Process server = StartServer())
        try
        {
            var account = NewAccountService.Spawn();
            // The account has to exist first; withdrawing it then answers with its nickname and an
            // allow date in the future.
            account.Context.id = account.Context.platform_id = "device-1";
            account.Context.nickname = "angler";
            bool made = false;
            account.Request(false).OnSuccess(res => made = true);
            PlayerLoop.RunUntilIdle(30f);
            Assert.True(made);

            WithdrawAccountService.ResponseContext withdrawn = null;
            WithdrawAccountService.Spawn().Request(false).OnSuccess(res => withdrawn = res);
            PlayerLoop.RunUntilIdle(5f);
            Assert.Equal("angler", withdrawn.nickname);
            Assert.True(DateTime.Parse(withdrawn.allow_date) > DateTime.Now);

            // Logging in with the withdrawn account must fill the title's GDPR notice and make it
            // visible, and must open no lobby.
            var title = new GameObject("Title").AddComponent<TitleViewController>();
            new GameObject("Certification").AddComponent<CertificationViewController>().LoginGameServer();
            PlayerLoop.RunUntilIdle(5f);
            Assert.Equal("Your Account : angler", TextOf(title, "gdprWithDrawIdText"));
            Assert.True(Child(title, "gdprPopObj").gameObject.activeSelf);
            Assert.Null(FlowNavigationHelper.GetPageViewController<LobbyViewController>(ePageUi.Lobby_Ui));
        }
        finally { server.Kill(); Resources.RootPath = resources; }
    }

    [Fact]
    public void Job71_TheLobbysProfileSumsPlayerAndPartnerAbilitiesAndShowsTheGrade()
    {
        // The profile's stat block must show the summed value 36 together with the grade label.
        string profile = StartTests.After(StartTests.Play("profile-71.txt"), "show FlowNavigation/Popup/Popup_MyProfile");
        Assert.Contains("textStatusName: \"공격력\"\n        textStatusValue: \"36\"", profile);
        Assert.Contains("_textGrade: \"브론즈 1\"", profile);
    }

    [Fact]
    public void Job72_TheLakesFirstCatchShowsInTheBookWithItsBestLengthAndTheCount()
    {
        string output = StartTests.Play("book-72.txt");
        Assert.Contains("_textCollectCount: \"0/5\"", StartTests.After(output, "show FlowNavigation/Page/Collection_Ui"));
        // The pattern allows any number of unknown entries before and after one named fish with a
        // length in cm to two decimals, so the lake's fish order doesn't matter; the count must
        // move to 1/5.
        Assert.Matches(@"_textFishList: ""(\?\?\?\\n)*[^?\\""]+ \d+\.\d\d cm(\\n\?\?\?)*""\n  _textCollectCount: ""1/5""",
            StartTests.After(output, "show FlowNavigation/Page/Collection_Ui", 1));
    }

    [Fact]
    public void FishBookGoesThroughTheStagesAndOpensTheFishInfo()
    {
        FillPlayer();
        var book = FlowNavigationHelper.PushPage<Collection_Ui>(ePageUi.Collection_Ui);
        // The book opens on the stage at list index 1 with nothing collected; the previous button
        // is disabled, and calling it anyway keeps the same stage.
        Assert.Equal(TableData.Instance.GetStageToList()[1].GetName(), TextOf(book, "_textStageName"));
        Assert.Equal("0/5", TextOf(book, "_textCollectCount"));
        Assert.False(Child(book, "_prevButton").GetComponent<Button>().interactable);
        book.OnBtnPrevStage();
        Assert.Equal(TableData.Instance.GetStageToList()[1].GetName(), TextOf(book, "_textStageName"));
        book.OnBtnNextStage();
        Assert.Equal("0/4", TextOf(book, "_textCollectCount"));

        // Argument 9 opens no info popup on this stage, while 1 opens the info for fish 1003.
        book.OnBtnFishInfo(9);
        Assert.Null(FlowNavigation.Instance.Get<FishInfomationViewController>(FlowNavigation.UiLayer.Popup, "FishInfomationViewController"));
        book.OnBtnFishInfo(1);
        var info = FlowNavigation.Instance.Get<FishInfomationViewController>(FlowNavigation.UiLayer.Popup, "FishInfomationViewController");
        tb_Fish fish = TableData.Instance.GetFish(1003);
        Assert.Equal(fish.GetName(), TextOf(info, "_fishNameText"));
        // An uncaught fish shows a dash and the distance unit as its own record, and its habitat
        // text splits into three words.
        Assert.Equal("- " + BF_DataManager.Instance.distanceUnitType, TextOf(info, "_myRecordText"));
        Assert.Equal(3, TextOf(info, "_habitatText").Split(' ').Length);
        Assert.True(Child(info, "_shortCutButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ACaughtFishShowsItsRecordsAndTheShortCutWaitsForTheTier()
    {
        FillPlayer();
        var collection = GameIoc.ViewModel.GetInstance<CollectionViewModel>();
        // Edits the view model's record for fish 1005 before the book opens, so the book counts
        // that fish as caught and shows 1/5.
        FishWRPInfo record = collection.GetFishInfoWR(1005);
        record.player_max_length = 52.5f;
        record.world_record = new FishRecord { nickname = "angler", lang = "en", fish_length = 80f };
        var book = FlowNavigationHelper.PushPage<Collection_Ui>(ePageUi.Collection_Ui);
        Assert.Equal("1/5", TextOf(book, "_textCollectCount"));

        // Tier 0 is set before opening the info, and with it the shortcut button must end up
        // disabled.
        BF_DataManager.Instance.playerData.SetPlayerTier(0);
        book.OnBtnFishInfo(4);
        var info = FlowNavigation.Instance.Get<FishInfomationViewController>(FlowNavigation.UiLayer.Popup, "FishInfomationViewController");
        Assert.Equal("angler", TextOf(info, "_worldRankerNickNameText"));
        // The number of enabled images in the rating view must equal the fish's rarity.
        Assert.Equal(TableData.Instance.GetFish(1005).Rarity, Child(info, "_ratingVc").GetComponentsInChildren<Image>().Count(image => image.enabled));
        Assert.DoesNotContain("-", TextOf(info, "_myRecordText"));
        Assert.False(Child(info, "_shortCutButton").GetComponent<Button>().interactable);
    }
}
