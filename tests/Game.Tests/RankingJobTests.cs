using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using BaseFrame;
using DorteTor;
using DorteTor.Service;
using UnityEngine;
using Xunit;

// Season ranking and the master cup (jobs 65-66): the Player's commands (Jobs/ranking-N.txt) on a new
// account against the server's stand-in, then the view models' rules in-process against the stand-in.
public class RankingJobTests : GameScene
{
    /// <summary>
    /// The output is cut from the script's "# Job N" marker. The third argument is the starting
    /// level: job 66 passes 10, the running cup's minimum level that the last test asserts.
    /// </summary>
    static string Run(int job, int level = 1) => StartTests.Play("ranking-" + job + ".txt", "# Job " + job, level);

    [Fact]
    public void Job65_TheSeasonListsTheTopThreeAndTheEndedSeasonPaysItsRewardOnce()
    {
        string output = Run(65);
        // The top row prints an empty rank text while the fourth row prints "4". That fourth row
        // is the new account, tempName1 at level 1, ranked behind three other players.
        Assert.Contains("Cell0\n  RankingText: \"\"\n  LevelText: \"Lv 10\"\n  NickNameText: \"Marlin\"", output);
        Assert.Contains("Cell3\n  RankingText: \"4\"\n  LevelText: \"Lv 1\"\n  NickNameText: \"tempName1\"", output);
        // The reward button is disabled while the running season is shown, before the script turns
        // to the season before it.
        Assert.Contains("RewardedBtn: [button, not interactable]\n> # The season before", output);
        Assert.Contains("SeasonText: \"1\"\n> show FlowNavigation/Page/Ranking_Ui/EndDateText\nEndDateText: \"시즌 종료\"", output);
        // Claiming the ended season's reward shows this notice, and the next check finds the
        // button disabled again, so the reward is paid once.
        Assert.Contains("textInfoCenter: \"시즌 보상을 받았습니다.\"", output);
        Assert.Contains("RewardedBtn: [button, not interactable]\n> # The reward chart", output);
        Assert.Contains("Count: \"x30\"\n        _rankText: \"3위까지\"", output);
        // EndsWith pins the script's final state. Back on season 2, the previous button works and
        // the next one is disabled, since no later season exists.
        Assert.EndsWith("SeasonText: \"2\"\n> show FlowNavigation/Page/Ranking_Ui/PrevBtn\nPrevBtn: [button]\n> show FlowNavigation/Page/Ranking_Ui/NextBtn\nNextBtn: [button, not interactable]\n", output);
    }

    [Fact]
    public void Job66_TheEndedCupRanksAndRewardsAndTheOpenOneIsJoinedAndFished()
    {
        string output = Run(66, 10);
        // The cup list prints one line per cup with its status, and marks the running cup with a
        // leading "> ".
        Assert.Contains("_textCupList: \"MasterCup_1 END\\n> MasterCup_2 IN_PROGRESS\\nMasterCup_3 PREPARING\"", output);
        Assert.Contains("_textMyRank: \"2\"", output);
        Assert.Contains("NickNameText: \"tempName1\"\n  GradeText: \"1\"\n  RankSroreText: \"4,250\"", output);
        Assert.Contains("Cell0\n        Reward0\n          Count: \"x30\"\n        _rankText: \"3위까지\"\n      Cell1\n        Reward0\n          Count: \"x10\"\n        _rankText: \"100위까지\"\n  _closeBtn: [button]\n  _title: \"UFF 대회 순위 보상\"", output);
        Assert.Contains("_receiveRewardButton\n_receiveRewardButton: [button, not interactable]", output);
        Assert.Contains("OnBtnJoin\n> show FlowNavigation/Page/MasterCup_Ui/_textStatus\n_textStatus: \"END\"", output);
        Assert.Contains("place_text: \"대회 연못\"", output);
        Assert.Contains("Text_needHookCount: \"1\"", output);
        Assert.Contains("Unit3\n    textRanking: \"4\"\n    textNickName: \"tempName1\"", output);
        Assert.Contains("textNickName: \"Marlin\"\n    textRecord: \"60.00cm\"", output);
        // In the in-game ranking after the catch, the player's row must not read 0.00cm. It must
        // read the size the result screen printed as Text_ResultValue2, captured by the regex
        // group.
        Assert.DoesNotContain("\"tempName1\"\n    textRecord: \"0.00cm\"", StartTests.After(output, "show FlowNavigation/Page/InGame_Ui/masterCupRankingInfo", 1));
        string size = Regex.Match(output, "Text_ResultValue2: \"([0-9.]+cm)\"").Groups[1].Value;
        Assert.Contains("textNickName: \"tempName1\"\n    textRecord: \"" + size + "\"", StartTests.After(output, "show FlowNavigation/Page/InGame_Ui/masterCupRankingInfo", 1));
        // The world record row needs rank 1, any nickname and a record with exactly two decimals.
        Assert.Matches("worldRecordInfo\n      textRank: \"1\"\n      textNickName: \"[^\"]+\"\n      textRecord: \"[0-9]+\\.[0-9]{2}cm\"", output);
        Assert.Contains("textInfo: \"물고기를 판매했습니다.\"", output);
        // Selling the fish must open no partner level-up popup after the popup layer is shown.
        Assert.DoesNotContain("Popup_PartnerLevelUp", StartTests.After(output, "show FlowNavigation/Popup\n"));
    }

    /// <summary>
    /// The data's second cup is this week's: given each type in turn and the new account's level (the server
    /// reads the tables at its first cup request), it is joined and a catch ranks by that type's figure.
    /// </summary>
    [Theory]
    [InlineData(BF_Enum.eMasterCupType.UFF)]
    [InlineData(BF_Enum.eMasterCupType.BIG_FISH)]
    [InlineData(BF_Enum.eMasterCupType.TIME_ATTACK)]
    public void EachCupTypeRanksACatchByItsOwnFigure(BF_Enum.eMasterCupType type)
    {
        // The finally kills the server process even when an assertion throws, and the using block
        // disposes it afterwards.
        using (Process server = OptionsJobTests.StartServer())
        try
        {
            string table = Path.Combine(Resources.RootPath, "Data", "tb_Mastercup.json");
            // Rewrites cup index 2's type in the table from 2 to the type under test, so the
            // running cup takes that type.
            File.WriteAllText(table, File.ReadAllText(table).Replace("\"Index\": 2, \"MastercupType\": 2", "\"Index\": 2, \"MastercupType\": " + (int)type));
            string unlock = Path.Combine(Resources.RootPath, "Data", "tb_Contentsunlock.json");
            // Lowers this unlock condition count from 10 to 1, which lets the fresh account's join
            // succeed.
            File.WriteAllText(unlock, File.ReadAllText(unlock).Replace("\"ContentsUnlockCondCount\": 10", "\"ContentsUnlockCondCount\": 1"));
            NewAccount();
            MasterCupViewModel cups = GameIoc.MasterCupViewModel;
            Wait(cups.RequestMasterCupInfo());
            MasterCupScheduleDesc cup = cups.GetNowMasterCupDesc();
            Assert.Equal(type, cup.MasterCupType);
            Assert.True(Wait(cups.RequestMasterCupJoin(cup.Idx)).IsSuccess());

            // Bites and then lands a fish in the running cup's stage, keeping the bitten length
            // for the BIG_FISH case.
            var bite = BitingFishService.Spawn();
            bite.Context.ig_type = (int)BF_Enum.eInGameType.MasterCup;
            bite.Context.stage_idx = cup.MasterCups.StageIndex;
            bite.Context.mts_idx = cup.Idx;
            float length = 0;
            Wait(bite.Request(false).OnSuccess(res => length = res.biteFish.bite_fish.fish_length));
            var catched = FishingSuccService.Spawn();
            // The deal and the fight duration get distinct values, so the score shows which one
            // the cup type used.
            catched.Context.fish_deal = 1234;
            catched.Context.fgt_dur = 5678;
            int score = -1;
            Wait(catched.Request(false).OnSuccess(res => score = res.mc_rankings.Find(x => x.nickname == "angler").score));
            // UFF ranks by fish_deal (1234) and TIME_ATTACK by fgt_dur (5678). BIG_FISH ranks by
            // the length times 100, rounded: a length of 0.5249 scores 52.
            Assert.Equal(type == BF_Enum.eMasterCupType.UFF ? 1234 : type == BF_Enum.eMasterCupType.TIME_ATTACK ? 5678 : (int)System.Math.Round(length * 100), score);
        }
        finally { server.Kill(); }
    }

    /// <summary>A new account on the server's stand-in, as the title makes it.</summary>
    static WaitForResponse Wait(WaitForResponse wait)
    {
        // Runs the player loop until no work is left, up to five seconds, so the request's
        // callbacks have fired. It returns the same wait, so callers can read its result or code.
        PlayerLoop.RunUntilIdle(5f);
        return wait;
    }

    [Fact]
    public void OnlyAnEndedSeasonsRewardCanBeClaimedAndOnlyOnce()
    {
        using (Process server = OptionsJobTests.StartServer())
        try
        {
            NewAccount();
            RankingViewModel ranking = GameIoc.RankingViewModel;

            // On the running season nothing can be claimed: the account ranks fourth, Marlin
            // leads, and a claim returns 1206.
            Assert.True(Wait(ranking.RequestSeasonRankingChart()).IsSuccess());
            Assert.Equal(RankSeasonState.Ing, ranking.GetSelectRankingSeasonState());
            Assert.True(ranking.IsPreviousSeason());
            Assert.False(ranking.IsWhetherRankingReward());
            Assert.Equal("Marlin", ranking.GetRankingInfo(0).UserNickname);
            Assert.Equal(4, ranking.GetMyRankingData().Rank);
            Assert.Equal(1206, Wait(ranking.RequestRankingReward()).code);

            // Season 1 has ended, so its reward (index 2) is claimable once; a second claim
            // returns 1203.
            Assert.True(Wait(ranking.RequestSeasonRankingChart(1)).IsSuccess());
            Assert.Equal(RankSeasonState.End, ranking.GetSelectRankingSeasonState());
            Assert.True(ranking.IsWhetherRankingReward());
            Assert.Equal(2, ranking.GetWiilRecieveRewardIndex());
            Assert.True(Wait(ranking.RequestRankingReward()).IsSuccess());
            Assert.Equal(1203, Wait(ranking.RequestRankingReward()).code);

            // Reloading season 1 shows the claim was kept: the reward flag now reads false.
            Wait(ranking.RequestSeasonRankingChart(1));
            Assert.False(ranking.IsWhetherRankingReward());
            Assert.True(Wait(ranking.RequestRankingRewardChart()).IsSuccess());
            // The reward chart has two rows, and the second row is of the fixed-value type.
            Assert.Equal(2, ranking.GetRankingRewardChartCount());
            Assert.Equal(RankRewardChartType.FixedValue_FixedValue, ranking.GetRankingRewardChart(1).RankRewardChartType);
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void OnlyTheRunningCupFromItsLevelCanBeJoinedAndOnlyAnEndedOnePaysItsRankReward()
    {
        using (Process server = OptionsJobTests.StartServer())
        try
        {
            NewAccount();
            MasterCupViewModel cups = GameIoc.MasterCupViewModel;

            Assert.True(Wait(cups.RequestMasterCupInfo()).IsSuccess());
            Assert.Equal(new[] { MasterCupStatus.END, MasterCupStatus.IN_PROGRESS, MasterCupStatus.PREPARING }, cups.GetMasterCupListDesc().ConvertAll(x => x.Status));
            Assert.Equal(2, cups.GetNowMasterCupDesc().Idx);
            Assert.False(cups.GetNowMasterCupDesc().MasterCups.IsPlayerJoined);

            // Joining the ended cup 1 returns 1402, and claiming a rank reward from the running
            // cup 2 returns 1206.
            Assert.Equal(1402, Wait(cups.RequestMasterCupJoin(1)).code);
            Assert.Equal(1206, Wait(cups.RequestMasterCupRecieveReward(2)).code);
            Assert.Equal(10, cups.GetNowMasterCupDesc().MasterCups.MinLevel);
            // The new account is below the running cup's minimum level of 10, so joining cup 2
            // also returns 1206.
            Assert.Equal(1206, Wait(cups.RequestMasterCupJoin(2)).code);

            Assert.True(Wait(cups.RequestMasterCupRankingChart(1)).IsSuccess());
            Assert.Equal(MasterCupStatus.END, cups.GetSelectedMasterCupStatus());
            Assert.Equal(2, cups.GetMyRankingData().Rank);
            Assert.Equal(1, cups.GetWiilRecieveMasterCupRankRewardIndex());
            // In the ended cup the account ranks second. Here the reward flag reads false before
            // the claim and true after reloading, the reverse of the season flag's readings above.
            Assert.False(cups.IsWhetherRankingReward());
            Assert.True(Wait(cups.RequestMasterCupRecieveReward(1)).IsSuccess());
            // A second claim on cup 1 returns 1203, the same code as a repeated season claim.
            Assert.Equal(1203, Wait(cups.RequestMasterCupRecieveReward(1)).code);
            Wait(cups.RequestMasterCupRankingChart(1));
            Assert.True(cups.IsWhetherRankingReward());
        }
        finally { server.Kill(); }
    }
}
