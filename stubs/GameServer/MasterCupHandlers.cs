// Stand-in for the game server: the master cups of the data, one a week (last week's ended, this week's open, the next to come).
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class MasterCupHandlers
	{
		private const int STATUS_PREPARING = 0;
		public const int STATUS_OPEN = 1;
		private const int STATUS_END = 4;
		// tb_Contentsunlock's code of the master cup: its level is the cups' min_level.
		private const int CONTENTS_MASTER_CUP = 4;
		private const int ENDED_MTS_IDX = 1;
		private const int OPEN_MTS_IDX = 2;
		/// <summary>The player's score in the ended cup, in its type's figure (see Score).</summary>
		private const int ENDED_CUP_SCORE = 4250;
		private const int CUP_RIVAL_SCORE = 6000;

		public static void Register()
		{
			Program.Route<MastercupInfoService, MastercupInfoService.RequestContext>(req =>
			{
				List<MasterCupSchedule> schedules = new List<MasterCupSchedule>();
				MasterCupSchedule schedule;
				while ((schedule = Schedule(ENDED_MTS_IDX + schedules.Count)) != null)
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

		/// <summary>
		/// The cups of tb_Mastercup in turn, a week each, on the last stage of the data: the first row's
		/// ended last week (the player took part in it), the second's is open this week, the others come
		/// after it.
		/// </summary>
		public static MasterCupSchedule Schedule(int _mtsIdx)
		{
			List<JObject> cups = GameData.Table("tb_Mastercup");
			List<JObject> stages = GameData.Table("tb_Stage");
			if (_mtsIdx < ENDED_MTS_IDX || cups.Count < _mtsIdx || stages.Count == 0)
				return null;
			JObject stage = stages[stages.Count - 1];
			int[] fishes = GameData.Ints(stage, "FishIndex");
			DateTime begin = DateTime.Today.AddDays(7 * (_mtsIdx - OPEN_MTS_IDX));
			JObject cup = cups[_mtsIdx - 1];
			int cupIndex = (int)cup["Index"];
			JObject unlock = GameData.Table("tb_Contentsunlock").Find(x => (int)x["ContentsCode"] == CONTENTS_MASTER_CUP);
			List<Ranking> rankings = Rankings(_mtsIdx);
			return new MasterCupSchedule
			{
				mts_idx = _mtsIdx,
				mts_seq = _mtsIdx,
				mastercup_id = cupIndex,
				status = _mtsIdx == ENDED_MTS_IDX ? STATUS_END : _mtsIdx == OPEN_MTS_IDX ? STATUS_OPEN : STATUS_PREPARING,
				begin_date = begin.ToString("yyyy-MM-dd HH:mm:ss"),
				end_date = begin.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss"),
				master_cup = new MasterCup
				{
					index = cupIndex,
					mastercup_id = cupIndex,
					name = "MasterCup_" + cupIndex,
					mastercup_type = (int)cup["MastercupType"],
					fish_index = fishes.Length > 0 ? fishes[0] : 0,
					stage = (int)stage["Index"],
					min_level = unlock == null ? 1 : (int)unlock["ContentsUnlockCondCount"],
					max_level = 999,
					player_joined = Joined(_mtsIdx),
					player_rank = RankingHandlers.PlayerOf(rankings),
				},
			};
		}

		private static bool Joined(int _mtsIdx)
		{
			return _mtsIdx == ENDED_MTS_IDX || PlayerState.joinedCups.Contains(_mtsIdx);
		}

		private static int CupScore(int _mtsIdx)
		{
			int score;
			if (_mtsIdx == ENDED_MTS_IDX)
				return ENDED_CUP_SCORE;
			return PlayerState.cupScores.TryGetValue(_mtsIdx, out score) ? score : 0;
		}

		private static List<Ranking> Rankings(int _mtsIdx)
		{
			return Joined(_mtsIdx) ? RankingHandlers.Rankings(CupScore(_mtsIdx), CUP_RIVAL_SCORE) : new List<Ranking>();
		}

		/// <summary>
		/// A catch's score is its cup type's figure as the client shows it: the damage dealt (UFF), the
		/// length in hundredths of a centimetre (BIG_FISH) or the fight's duration in milliseconds
		/// (TIME_ATTACK); the cup keeps the best, and the reply lists its rankings for the in-game list.
		/// </summary>
		public static List<Ranking> Score(int _mtsIdx, float _length, FishingSuccService.RequestContext _req)
		{
			if (_mtsIdx == 0 || !PlayerState.joinedCups.Contains(_mtsIdx))
				return new List<Ranking>();
			int type = Schedule(_mtsIdx).master_cup.mastercup_type;
			int score = type == (int)BaseFrame.BF_Enum.eMasterCupType.UFF ? _req.fish_deal
				: type == (int)BaseFrame.BF_Enum.eMasterCupType.TIME_ATTACK ? _req.fgt_dur
				: (int)Math.Round(_length * 100);
			if (score > CupScore(_mtsIdx))
				PlayerState.cupScores[_mtsIdx] = score;
			return Rankings(_mtsIdx);
		}

		private static ResponseContextBase Join(MastercupJoinService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null || schedule.status != STATUS_OPEN)
				return Program.Refuse<MastercupJoinService.ResponseContext>(Codes.MasterCupClosed);
			if (PlayerState.player.level < schedule.master_cup.min_level)
				return Program.Refuse<MastercupJoinService.ResponseContext>(Codes.NotAllowed);
			PlayerState.joinedCups.Add(req.mts_idx);
			return new MastercupJoinService.ResponseContext();
		}

		private static ResponseContextBase RankingInfo(MastercupRankingInfoService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null)
				return Program.Refuse<MastercupRankingInfoService.ResponseContext>(Codes.MasterCupClosed);
			List<Ranking> rankings = Rankings(req.mts_idx);
			Ranking player = RankingHandlers.PlayerOf(rankings);
			return new MastercupRankingInfoService.ResponseContext
			{
				mts_status = schedule.status,
				rankings = rankings,
				player_rank = player,
				next_renew_time = DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"),
				player_reward_index = player != null ? RankingHandlers.RewardOf(player.rank).index : 0,
				player_reward_received = PlayerState.cupRewards.Contains(req.mts_idx),
			};
		}

		/// <summary>
		/// The reward of an ended cup that the player joined, once.
		/// </summary>
		private static ResponseContextBase ReceiveReward(MastercupRewardService.RequestContext req)
		{
			MasterCupSchedule schedule = Schedule(req.mts_idx);
			if (schedule == null || schedule.status != STATUS_END || !Joined(req.mts_idx))
				return Program.Refuse<MastercupRewardService.ResponseContext>(Codes.NotAllowed);
			if (!PlayerState.cupRewards.Add(req.mts_idx))
				return Program.Refuse<MastercupRewardService.ResponseContext>(Codes.AlreadyReceived);
			RankRewardRecord record = RankingHandlers.RewardOf(RankingHandlers.PlayerOf(Rankings(req.mts_idx)).rank);
			PlayerState.GiveAll(record.reward_index.ToArray(), record.reward_count.ToArray(), new Reward());
			return new MastercupRewardService.ResponseContext();
		}
	}
}
