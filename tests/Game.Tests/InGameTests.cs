/*
 * Drives the fishing screen's cast, bite timer, brake and bite cheat directly, frame by frame, on
 * GameScene's clean state. Each test first calls EnterStage, which fills the player and enters the
 * first stage until the screen reports Cast_ready. The tests then call the screen's handlers and
 * step the player loop a counted number of frames. Where a bite is needed, a Server answers
 * /bitingfish with BiteReply for the length of a using block.
 */
using System;
using System.Collections.Generic;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameTests : GameScene
{
    /// <summary>The stage map's start: the first stage in the fishing scene, at the cast ready.</summary>
    static FF_InGame_Ui EnterStage()
    {
        // The stage fields are set on the data manager before the scene changes, because the scene
        // reads them on entry. Index 1 of the stage list is both set and saved as the last played
        // index.
        FillPlayer();
        BF_DataManager data = BF_Singleton<BF_DataManager>.Instance;
        data.inGameType = BF_Enum.eInGameType.Stage;
        data.isInGameStartSunglasses = false;
        data.playerData.SetStageData(TableData.Instance.GetStageToList()[1]);
        data.playerData.SaveLastPlayStageListIndex(1);
        FlowNavigationHelper.ChangeScene(eScene.InGame);
        // Up to 5 seconds are allowed for the scene to settle before the status is checked.
        PlayerLoop.RunUntilIdle(5f);
        var ui = FlowNavigationHelper.GetPageViewController<FF_InGame_Ui>(ePageUi.InGame_Ui);
        Assert.Equal(eInGameStatus.Cast_ready, ui.GetStatus());
        return ui;
    }

    /// <summary>
    /// Code 1000 with the player's hooks at 29, one fewer than FillPlayer's 30, and a single
    /// 30-length fish.
    /// </summary>
    static readonly object BiteReply = new
    {
        code = 1000,
        player = new { nickname = "tester", level = 1, tier = 1, coin = 1000, hook = 29, bag_size = 50 },
        biteFish = new { bait_fish_idx = 1001, is_predator = 0, bite_fish = new { fish_idx = 1001, fish_length = 30f, exp = 1, coin = 10 } },
    };

    [Fact]
    public void TheCastReachesAsFarAsThePinStoodWhenTouched()
    {
        FF_InGame_Ui ui = EnterStage();
        var cast = Part<FF_InGameCast>(ui, "castBar");

        ui.OnBtnStartFishing();
        Assert.Equal(eInGameStatus.Cast_pinMove, ui.GetStatus());
        Assert.True(cast.gameObject.activeSelf);
        Vector3 start = Part<RectTransform>(cast, "pin").localPosition;
        // Ten frames must move the pin, so a frozen pin fails here instead of at the distance
        // check.
        PlayerLoop.RunFrames(10);
        Assert.NotEqual(start, Part<RectTransform>(cast, "pin").localPosition);

        ui.OnReelPress();

        // 10 frames of 1/30 s at 1.2 bars a second: the pin stood at 0.4 of the bar.
        Assert.Equal(BF_Define.POINT_CASTING * 0.7f, ui.rod.lure.castingDistance, 3);
        Assert.Equal(eInGameStatus.Casting, ui.GetStatus());
        Assert.False(cast.gameObject.activeSelf);
    }

    [Fact]
    public void AfterTheCastTheBiteTimerCountsDownUntilTheFishBites()
    {
        // The server only lives while the cast and the wait for the bite bar run. The countdown
        // checks after it run with the listener closed.
        FF_InGame_Ui ui = EnterStage();
        using (new Server(new Dictionary<string, object> { ["/bitingfish"] = BiteReply }))
        {
            ui.OnBtnStartFishing();
            PlayerLoop.RunFrames(5);
            ui.OnReelPress();
            // The loop waits at most 300 frames for the bite bar to appear.
            for (int i = 0; i < 300 && !ui.BiteTimeBar.gameObject.activeSelf; i++)
                PlayerLoop.RunFrame();
        }
        Text seconds = Part<Text>(ui.BiteTimeBar, "textTime");
        Image bar = Part<Image>(ui.BiteTimeBar, "timeBar");
        Assert.Equal(eInGameStatus.Bite_ready, ui.GetStatus());
        // Right after the bite, the seconds label shows MAX_BITING_TIME rounded up. After 31
        // frames, just over a second, it shows one less and the bar has started to empty.
        Assert.Equal(Mathf.CeilToInt(BF_Define.MAX_BITING_TIME).ToString(), seconds.text);

        PlayerLoop.RunFrames(31);
        Assert.Equal(Mathf.CeilToInt(BF_Define.MAX_BITING_TIME - 1f).ToString(), seconds.text);
        Assert.True(bar.fillAmount < 1f);

        // The loop allows the whole biting time plus 30 frames, then the status must have left
        // Bite_ready and the bar must be hidden.
        for (int i = 0; i < 30 * (int)BF_Define.MAX_BITING_TIME + 30 && ui.GetStatus() == eInGameStatus.Bite_ready; i++)
            PlayerLoop.RunFrame();
        Assert.NotEqual(eInGameStatus.Bite_ready, ui.GetStatus());
        Assert.False(ui.BiteTimeBar.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(10, eBrakeResult.Perfect)]
    [InlineData(8, eBrakeResult.Good)]
    [InlineData(2, eBrakeResult.Miss)]
    public void TheBrakeResultIsWhereThePinStops(int frames, eBrakeResult expected)
    {
        FF_InGame_Ui ui = EnterStage();
        var brake = Part<FF_InGameBrake>(ui, "brakeBar");

        // Setting RunAway_pinMove by hand opens the brake bar without a fight. Then frames frames
        // are run before the pin is stopped.
        ui.SetFightingEvent(eFightingEvent.RunAway_pinMove);
        Assert.True(brake.gameObject.activeSelf);
        PlayerLoop.RunFrames(frames);
        ui.StopMovePinForRunAway();

        // 1.5 bars a second: after 10 frames the pin is in the middle.
        Assert.Equal(expected, brake.areaResult);
        Assert.Equal(eFightingEvent.RunAway_pinStop, ui.GetFightingEvent());
    }

    [Fact]
    public void TheBrakePinStopsOnItsOwnWhenTheCountRunsOut()
    {
        FF_InGame_Ui ui = EnterStage();

        ui.SetFightingEvent(eFightingEvent.RunAway_pinMove);
        // After 25 frames the pin still moves and after 35 it has stopped on its own, so the count
        // runs out between those frames. The count label then reads 0.
        PlayerLoop.RunFrames(25);
        Assert.Equal(eFightingEvent.RunAway_pinMove, ui.GetFightingEvent());
        PlayerLoop.RunFrames(10);

        Assert.NotEqual(eFightingEvent.RunAway_pinMove, ui.GetFightingEvent());
        Assert.Equal("0", Part<Text>(Part<FF_InGameBrake>(ui, "brakeBar"), "textPinMoveTime").text);
    }

    [Fact]
    public void TheDeviceBiteCheatHandsItsBiteToTheFishingScreen()
    {
        FF_InGame_Ui ui = EnterStage();
        using (var server = new Server(new Dictionary<string, object> { ["/bitingfish"] = BiteReply }))
        {
            // The cheat popup is pushed by name on the popup layer. Its bite call must close it
            // within 2 seconds.
            var cheat = FlowNavigation.Instance.Push<Popup_DeviceBiteCheat>(FlowNavigation.UiLayer.Popup, "Popup_DeviceBiteCheat", null);
            cheat.OnBtnBite();
            PlayerLoop.RunUntilIdle(2f);
            Assert.False(FlowNavigation.Instance.Has(FlowNavigation.UiLayer.Popup, "Popup_DeviceBiteCheat"));

            ui.OnBtnStartFishing();
            PlayerLoop.RunFrames(5);
            ui.OnReelPress();
            // The loop waits at most 300 frames for the cast to end.
            for (int i = 0; i < 300 && ui.GetStatus() == eInGameStatus.Casting; i++)
                PlayerLoop.RunFrame();

            Assert.Equal(eInGameStatus.Bite_ready, ui.GetStatus());
            Assert.True(ui.BiteTimeBar.gameObject.activeSelf);
            // Across both the cheat and the cast, /bitingfish was requested exactly once.
            Assert.Single(server.Paths, "/bitingfish");
        }
    }
}
