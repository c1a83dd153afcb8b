// Stand-in for the game server: the ranking seasons (the last month's, ended, and this month's, running).
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace GameServer
{
	public static class RankingHandlers
	{
		public const int REWARD_CORAL = 10;

		public static void Register()
		{
			Program.Route<RankingSeasonInfoService, RankingSeasonInfoService.RequestContext>(SeasonInfo);
			Program.Route<RankingSeasonRewardInfoService, RankingSeasonRewardInfoService.RequestContext>(req =>
				new RankingSeasonRewardInfoService.ResponseContext { rank_rewards = RewardChart() });
			Program.Route<RankingSeasonRewardService, RankingSeasonRewardService.RequestContext>(SeasonReward);
		}

		/// <summary>
		/// One chart for every ranking: the first hundred get some coral.
		/// </summary>
		public static List<RankRewardRecord> RewardChart()
		{
			return new List<RankRewardRecord>
			{
				new RankRewardRecord { index = 1, rank_type = 1, min_rank = 1, max_rank = 100, reward_type = new List<int> { 0 }, reward_index = new List<int> { PlayerState.CORAL }, reward_count = new List<int> { REWARD_CORAL } },
			};
		}

		public static Ranking PlayerRank(int _score)
		{
			return new Ranking { rank = 1, score = _score, nickname = PlayerState.player.nickname, lang = "en", level = PlayerState.player.level, grade = PlayerState.player.grade, pf_img = string.Empty };
		}

		private static List<RankingSeason> Seasons()
		{
			DateTime now = DateTime.Now;
			DateTime month = new DateTime(now.Year, now.Month, 1);
			DateTime last = month.AddMonths(-1);
			return new List<RankingSeason>
			{
				new RankingSeason { idx = 1, year = last.Year, month = last.Month, seq = 1, title = last.ToString("yyyy-MM"), status = (int)RankSeasonStateProtocol.End, end_date = month.ToString("yyyy-MM-dd HH:mm:ss") },
				new RankingSeason { idx = 2, year = month.Year, month = month.Month, seq = 2, title = month.ToString("yyyy-MM"), status = (int)RankSeasonStateProtocol.InSeason, end_date = month.AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss") },
			};
		}

		/// <summary>
		/// The ended season ranks the player first with no score; the running one with the rank
		/// points of the fish landed.
		/// </summary>
		private static ResponseContextBase SeasonInfo(RankingSeasonInfoService.RequestContext req)
		{
			List<RankingSeason> seasons = Seasons();
			int seasonIdx = seasons.Exists(x => x.idx == req.season_idx) ? req.season_idx : seasons[seasons.Count - 1].idx;
			Ranking player = PlayerRank(seasonIdx == seasons[seasons.Count - 1].idx ? PlayerState.rankScore : 0);
			return new RankingSeasonInfoService.ResponseContext
			{
				season_idx = seasonIdx,
				seasons = seasons,
				rankings = new List<Ranking> { player },
				player_rank = player,
				next_rank = 0,
				player_rank_index = 1,
				player_reward_received = PlayerState.seasonRewards.Contains(seasonIdx),
			};
		}

		private static ResponseContextBase SeasonReward(RankingSeasonRewardService.RequestContext req)
		{
			RankingSeason season = Seasons().Find(x => x.idx == req.season_idx);
			if (season == null || season.status != (int)RankSeasonStateProtocol.End)
				return Program.Refuse<RankingSeasonRewardService.ResponseContext>(Codes.NotAllowed);
			if (!PlayerState.seasonRewards.Add(req.season_idx))
				return Program.Refuse<RankingSeasonRewardService.ResponseContext>(Codes.AlreadyReceived);
			RankRewardRecord record = RewardChart()[0];
			Reward reward = new Reward();
			PlayerState.GiveAll(record.reward_index.ToArray(), record.reward_count.ToArray(), reward);
			return new RankingSeasonRewardService.ResponseContext { rank_reward = record };
		}
	}
}
