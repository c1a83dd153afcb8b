// Stand-in for the game server: the master cup (one cup running this week on the last stage of the data).
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class MasterCupHandlers
	{
		public const int STATUS_OPEN = 1;
		private const int STATUS_END = 4;
		private const int MTS_IDX = 1;

		public static void Register()
		{
			Program.Route<MastercupInfoService, MastercupInfoService.RequestContext>(req =>
			{
				List<MasterCupSchedule> schedules = new List<MasterCupSchedule>();
				MasterCupSchedule schedule = Schedule(MTS_IDX);
				if (schedule != null)
					schedules.Add(schedule);
				return new MastercupInfoService.ResponseContext { mastercup_schedules = schedules };
			});
			Program.Route<MastercupJoinService, MastercupJoinService.RequestContext>(Join);
			Program.Route<MastercupRankingInGameInfoService, MastercupRankingInGameInfoService.RequestContext>(req =>
				new MastercupRankingInGameInfoService.ResponseContext { rankings = Rankings(req.mts_idx) });
			Program.Route<MastercupRankingInfoService, MastercupRankingInfoService.RequestContext>(RankingInfo);
			Program.Route<MastercupRewardInfoService, MastercupRewardInfoService.RequestContext>(req =>
				new MastercupRewardInfoService.ResponseContext { mastercup_rewards = RankingHandlers.RewardChart() });
			Program.Route<MastercupRewardService, MastercupRewardService.RequestContext>(ReceiveReward);
		}

		public static MasterCupSchedule Schedule(int _mtsIdx)
		{
			List<JObject> cups = GameData.Table("tb_Mastercup");
			List<JObject> stages = GameData.Table("tb_Stage");
			if (_mtsIdx != MTS_IDX || cups.Count == 0 || stages.Count == 0)
				return null;
			JObject stage = stages[stages.Count - 1];
			int[] fishes = GameData.Ints(stage, "FishIndex");
			DateTime today = DateTime.Today;
			int cupIndex = (int)cups[0]["Index"];
			return new MasterCupSchedule
			{
				mts_idx = MTS_IDX,
				mts_seq = 1,
				mastercup_id = cupIndex,
				status = STATUS_OPEN,
				begin_date = today.ToString("yyyy-MM-dd HH:mm:ss"),
				end_date = today.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss"),
				master_cup = new MasterCup
				{
					index = cupIndex,
					mastercup_id = cupIndex,
					name = "MasterCup_" + cupIndex,
					mastercup_type = (int)BaseFrame.BF_Enum.eMasterCupType.BIG_FISH,
					fish_index = fishes.Length > 0 ? fishes[0] : 0,
					stage = (int)stage["Index"],
					min_level = 1,
					max_level = 999,
					player_joined = PlayerState.joinedCups.Contains(MTS_IDX),
					player_rank = PlayerState.joinedCups.Contains(MTS_IDX) ? RankingHandlers.PlayerRank(CupScore(MTS_IDX)) : null,
				},
			};
		}

		private static int CupScore(int _mtsIdx)
		{
			int score;
			return PlayerState.cupScores.TryGetValue(_mtsIdx, out score) ? score : 0;
		}

		private static List<Ranking> Rankings(int _mtsIdx)
		{
			List<Ranking> rankings = new List<Ranking>();
			if (PlayerState.joinedCups.Contains(_mtsIdx))
				rankings.Add(RankingHandlers.PlayerRank(CupScore(_mtsIdx)));
			return rankings;
		}

		/// <summary>
		/// A cup's score is the length of its biggest fish; the reply lists the cup's rankings.
		/// </summary>
		public static List<Ranking> Score(int _mtsIdx, float _length)
		{
			if (_mtsIdx == 0 || !PlayerState.joinedCups.Contains(_mtsIdx))
				return new List<Ranking>();
			int score = (int)_length;
			if (score > CupScore(_mtsIdx))
				PlayerState.cupScores[_mtsIdx] = score;
			return Rankings(_mtsIdx);
		}

		private static ResponseContextBase Join(MastercupJoinService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null || schedule.status != STATUS_OPEN)
				return Program.Refuse<MastercupJoinService.ResponseContext>(Codes.MasterCupClosed);
			PlayerState.joinedCups.Add(req.mts_idx);
			return new MastercupJoinService.ResponseContext();
		}

		private static ResponseContextBase RankingInfo(MastercupRankingInfoService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null)
				return Program.Refuse<MastercupRankingInfoService.ResponseContext>(Codes.MasterCupClosed);
			bool joined = PlayerState.joinedCups.Contains(req.mts_idx);
			return new MastercupRankingInfoService.ResponseContext
			{
				mts_status = schedule.status,
				rankings = Rankings(req.mts_idx),
				player_rank = joined ? RankingHandlers.PlayerRank(CupScore(req.mts_idx)) : null,
				next_renew_time = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"),
				player_reward_index = joined ? 1 : 0,
				player_reward_received = PlayerState.cupRewards.Contains(req.mts_idx),
			};
		}

		/// <summary>
		/// The reward of an ended cup that the player joined, once.
		/// </summary>
		private static ResponseContextBase ReceiveReward(MastercupRewardService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null || schedule.status != STATUS_END || !PlayerState.joinedCups.Contains(req.mts_idx))
				return Program.Refuse<MastercupRewardService.ResponseContext>(Codes.NotAllowed);
			if (!PlayerState.cupRewards.Add(req.mts_idx))
				return Program.Refuse<MastercupRewardService.ResponseContext>(Codes.AlreadyReceived);
			RankRewardRecord record = RankingHandlers.RewardChart()[0];
			PlayerState.GiveAll(record.reward_index.ToArray(), record.reward_count.ToArray(), new Reward());
			return new MastercupRewardService.ResponseContext();
		}
	}
}
