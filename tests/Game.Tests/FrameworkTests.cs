/*
 * Checks the framework's parts on their own: navigation stack, scene change, localization, sound,
 * preferences, clock and messenger. The constructor resets the engine and reinstalls the view
 * models before each fact, so views and saved values from one fact do not reach the next.
 * Navigation facts push Shop_Ui with a did_ok callback that counts into _shopClosed, which shows
 * whether closing the shop ran its callback.
 */
using System;
using System.IO;
using BaseFrame;
using DorteTor;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FrameworkTests
{
    public FrameworkTests()
    {
        CleanEngine.Reset();
        GameIoc.InstallViewModel();
    }

    /// <summary>
    /// Counts did_ok calls, so a change shows the shop page itself was closed.
    /// </summary>
    private int _shopClosed;

    private Parameters ShopParameters()
    {
        Parameters parameters = FlowNavigationHelper.SpawnParam();
        parameters["did_ok"] = (Action)(() => _shopClosed++);
        return parameters;
    }

    [Fact]
    public void APoppedPopupLeavesThePageBelowItOnScreen()
    {
        ViewController page = FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, ShopParameters());
        ViewController popup = FlowNavigationHelper.PushPopup(ePopupUi.Popup_Attendance);

        Assert.IsType<Shop_Ui>(page);
        Assert.IsType<AttendanceViewController>(popup);
        Assert.True(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));

        // Frames are run after the pop so the close can finish before the checks.
        FlowNavigationHelper.Pop(popup);
        PlayerLoop.RunUntilIdle(1f);

        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));
        Assert.False(popup.gameObject.activeSelf);
        Assert.Same(page, FlowNavigationHelper.GetPageViewController<Shop_Ui>(ePageUi.Shop_Ui));
        Assert.True(page.IsVisible);
        Assert.Equal(0, _shopClosed);
        // The closed view is kept: the next push shows it again.
        Assert.Same(popup, FlowNavigationHelper.PushPopup(ePopupUi.Popup_Attendance));
        Assert.True(popup.IsVisible);
    }

    [Fact]
    public void TheBackKeyClosesTheTopViewUnlessItRefuses()
    {
        FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, ShopParameters());
        ViewController help = FlowNavigationHelper.PushPopup(ePopupUi.Popup_Help);
        ViewController notify = FlowNavigationHelper.PushPopup(ePopupUi.Popup_MissionRewardReceiveNotify);

        // The notify popup does not close on the back key. Popping it directly makes the help
        // popup the top view for the next back key.
        FlowNavigationHelper.BackKey();
        Assert.True(FlowNavigationHelper.HasPopup(ePopupUi.Popup_MissionRewardReceiveNotify));

        FlowNavigationHelper.Pop(notify);
        FlowNavigationHelper.BackKey();
        Assert.IsType<Popup_Help>(help);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Help));
        Assert.True(FlowNavigationHelper.HasPage(ePageUi.Shop_Ui));
        Assert.Equal(0, _shopClosed);

        // The third back key closes the shop page, which calls did_ok once.
        FlowNavigationHelper.BackKey();
        Assert.False(FlowNavigationHelper.HasPage(ePageUi.Shop_Ui));
        Assert.Equal(1, _shopClosed);
    }

    /// <summary>
    /// Scene controller that keeps the parameters passed to Initialize, to check what ChangeScene
    /// hands over.
    /// </summary>
    private class RecordingSceneController : SceneController
    {
        public Parameters Received;

        public override void Initialize(Parameters parameters)
        {
            base.Initialize(parameters);
            Received = parameters;
        }
    }

    [Fact]
    public void ChangeSceneClosesTheViewsAndHandsItsParametersToTheNewScene()
    {
        // Each loaded scene becomes an empty object named after the scene with a recording
        // controller, so no scene asset is needed.
        SceneManager.SceneBuilder = name => new GameObject(name).AddComponent<RecordingSceneController>();
        SceneManager.LoadScene(eScene.Title.ToString());
        PlayerLoop.RunFrames(2);
        RecordingSceneController title = UnityEngine.Object.FindObjectOfType<RecordingSceneController>();
        ViewController popup = FlowNavigationHelper.PushPopup(ePopupUi.Popup_Help);

        Parameters parameters = FlowNavigationHelper.SpawnParam();
        parameters["stage"] = 3;
        FlowNavigationHelper.ChangeScene(eScene.Lobby, parameters);
        PlayerLoop.RunUntilIdle(1f);

        RecordingSceneController lobby = UnityEngine.Object.FindObjectOfType<RecordingSceneController>();
        Assert.Equal("Lobby", lobby.name);
        Assert.Equal(3, lobby.Received.GetValue<int>("stage"));
        // The title controller is no longer inited, and the popup opened over it is closed.
        Assert.False(title.IsInited);
        Assert.False(popup.IsVisible);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Help));
    }

    [Fact]
    public void AKeyWithoutATextShowsTheKey()
    {
        BF_Localization.Instance.SetCurrentLanguage(SystemLanguage.Korean);

        Assert.Equal("확인", BF_Localization.Instance.GetText("Common_Ok"));
        // A missing key returns the key itself, and so does a key looked up in the Popup category.
        Assert.Equal("Common_NoSuchText", BF_Localization.Instance.GetText("Common_NoSuchText"));
        Assert.Equal("Title_AppName", BF_Localization.Instance.GetText("Title_AppName", eTextCategory.Popup));
    }

    [Fact]
    public void TheChosenLanguageShowsItsTextsAfterTheNextStart()
    {
        // English is saved by its index in aLanguage before the app object is destroyed. The next
        // BF_App.Instance is inited and applies the saved language over the Korean set just
        // before.
        BF_App.Instance.SaveLanguage(Array.IndexOf(BF_Define.aLanguage, SystemLanguage.English));
        UnityEngine.Object.DestroyImmediate(BF_App.Instance.gameObject);
        BF_Localization.Instance.SetCurrentLanguage(SystemLanguage.Korean);

        Assert.True(BF_App.Instance.bInit);
        Assert.Equal("OK", BF_Localization.Instance.GetText("Common_Ok"));
    }

    [Fact]
    public void ASwitchedOffSoundDoesNotPlayAndSwitchingMusicOnPlaysTheRememberedBgm()
    {
        BF_Sound sound = BF_Sound.Instance;
        // Stops all sound so nothing from an earlier fact can satisfy the IsPlaying checks.
        sound.StopEverything();

        sound.SaveBGMOnOff(false);
        sound.SaveEffectOnOff(false);
        sound.PlayBgm(BF_Enum.eSound.BGM_Enter);
        sound.PlayEffect(BF_Enum.eSound.FX_BT_Main);
        Assert.False(sound.IsPlaying(BF_Enum.eSound.BGM_Enter));
        Assert.False(sound.IsPlaying(BF_Enum.eSound.FX_BT_Main));

        // Switching music back on plays the bgm that was requested while it was off.
        sound.SaveBGMOnOff(true);
        Assert.True(sound.IsPlaying(BF_Enum.eSound.BGM_Enter));
    }

    [Fact]
    public void SwitchesAndFlagsAreWrittenToThePreferencesFile()
    {
        BF_Sound.Instance.SaveBGMOnOff(false);
        BF_Sound.Instance.SaveEffectOnOff(false);
        BF_Vibration.SaveOnOff(false);
        BF_LocalSaveManager.Instance.SaveValueBool("Mission_Daily_CompleteAll_1", true);

        // Preferences are stored as JSON at FilePath: a switch that is off is stored as 0, and a
        // true flag as 1.
        JObject saved = JObject.Parse(File.ReadAllText(PlayerPrefs.FilePath));
        Assert.Equal(0, saved.Value<int>("Sound_BGM"));
        Assert.Equal(0, saved.Value<int>("Sound_Effect"));
        Assert.Equal(0, saved.Value<int>("Vibration"));
        Assert.Equal(1, saved.Value<int>("Mission_Daily_CompleteAll_1"));

        // New BF_Sound and BF_LocalSaveManager instances read the same values back.
        Assert.False(new BF_Sound().LoadBGMOnOff());
        Assert.False(BF_Vibration.LoadOnOff());
        Assert.True(new BF_LocalSaveManager().ValueBool("Mission_Daily_CompleteAll_1"));
    }

    [Fact]
    public void TheGameClockFollowsTheServerTime()
    {
        try
        {
            // After the server time string is parsed, the game clock follows it within 5 seconds,
            // while GetNowDateTime(true) still gives the device clock.
            BF_App.Instance.Parsing_server_time("2030-05-06 07:08:09");

            TimeSpan gap = BF_Util.GetNowDateTime() - new DateTime(2030, 5, 6, 7, 8, 9);
            Assert.InRange(Math.Abs(gap.TotalSeconds), 0, 5);
            Assert.InRange(Math.Abs((DateTime.Now - BF_Util.GetNowDateTime(true)).TotalSeconds), 0, 5);
        }
        finally
        {
            // Sets the server time back to the device clock so later facts see no shift.
            BF_Time.SetServerTime(DateTime.Now);
        }
    }

    /// <summary>
    /// Empty message type; only its type selects the receivers.
    /// </summary>
    private class RefreshMessage
    {
    }

    [Fact]
    public void AMessageReachesItsReceiversUntilTheyUnregister()
    {
        object receiver = new object();
        int received = 0;
        GameMessenger.Instance.Register<RefreshMessage>(receiver, msg => received++);

        GameMessenger.Instance.Send<RefreshMessage>();
        // Unregistering by receiver removes its handler, so the second send reaches no one and
        // received stays at 1.
        GameMessenger.Instance.Unregister(receiver);
        GameMessenger.Instance.Send<RefreshMessage>();

        Assert.Equal(1, received);
    }
}
