// Stand-in for the game server: the ranking seasons (the last month's, ended, and this month's, running),
// where the player ranks among three other anglers by score.
using System;
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace GameServer
{
	public static class RankingHandlers
	{
		public const int REWARD_CORAL = 10;
		private const int SEASON_RIVAL_SCORE = 300;

		public static void Register()
		{
			Program.Route<RankingSeasonInfoService, RankingSeasonInfoService.RequestContext>(SeasonInfo);
			Program.Route<RankingSeasonRewardInfoService, RankingSeasonRewardInfoService.RequestContext>(req =>
				new RankingSeasonRewardInfoService.ResponseContext { rank_rewards = RewardChart() });
			Program.Route<RankingSeasonRewardService, RankingSeasonRewardService.RequestContext>(SeasonReward);
		}

		private static readonly string[] RIVALS = { "Marlin", "Pike", "Carp" };

		/// <summary>
		/// One chart for every ranking: the top three get more coral than the rest of the first hundred.
		/// </summary>
		public static List<RankRewardRecord> RewardChart()
		{
			return new List<RankRewardRecord>
			{
				new RankRewardRecord { index = 1, rank_type = 1, min_rank = 1, max_rank = 3, reward_type = new List<int> { 1 }, reward_index = new List<int> { PlayerState.CORAL }, reward_count = new List<int> { REWARD_CORAL * 3 } },
				new RankRewardRecord { index = 2, rank_type = 1, min_rank = 4, max_rank = 100, reward_type = new List<int> { 1 }, reward_index = new List<int> { PlayerState.CORAL }, reward_count = new List<int> { REWARD_CORAL } },
			};
		}

		public static RankRewardRecord RewardOf(int _rank)
		{
			return RewardChart().Find(x => x.min_rank <= _rank && _rank <= x.max_rank);
		}

		/// <summary>
		/// The three rivals (scores _rivalScore, two thirds and one third of it) and the player, best score
		/// first; the player goes below a rival of the same score.
		/// </summary>
		public static List<Ranking> Rankings(int _playerScore, int _rivalScore)
		{
			List<Ranking> rankings = new List<Ranking>();
			for (int i = 0; i < RIVALS.Length; i++)
				rankings.Add(new Ranking { score = _rivalScore * (RIVALS.Length - i) / RIVALS.Length, nickname = RIVALS[i], lang = "en", level = 10 - i, grade = 1, pf_img = string.Empty });
			int at = rankings.FindIndex(x => x.score < _playerScore);
			rankings.Insert(at < 0 ? rankings.Count : at, new Ranking { score = _playerScore, nickname = PlayerState.player.nickname, lang = "en", level = PlayerState.player.level, grade = PlayerState.player.grade, pf_img = string.Empty });
			for (int i = 0; i < rankings.Count; i++)
				rankings[i].rank = i + 1;
			return rankings;
		}

		public static Ranking PlayerOf(List<Ranking> _rankings)
		{
			return _rankings.Find(x => x.nickname == PlayerState.player.nickname);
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
		/// The ended season scores the player with no rank points; the running one with the rank
		/// points of the fish landed.
		/// </summary>
		private static List<Ranking> SeasonRankings(int _seasonIdx)
		{
			List<RankingSeason> seasons = Seasons();
			return Rankings(_seasonIdx == seasons[seasons.Count - 1].idx ? PlayerState.rankScore : 0, SEASON_RIVAL_SCORE);
		}

		private static ResponseContextBase SeasonInfo(RankingSeasonInfoService.RequestContext req)
		{
			List<RankingSeason> seasons = Seasons();
			int seasonIdx = seasons.Exists(x => x.idx == req.season_idx) ? req.season_idx : seasons[seasons.Count - 1].idx;
			List<Ranking> rankings = SeasonRankings(seasonIdx);
			Ranking player = PlayerOf(rankings);
			return new RankingSeasonInfoService.ResponseContext
			{
				season_idx = seasonIdx,
				seasons = seasons,
				rankings = rankings,
				player_rank = player,
				next_rank = player.rank > 1 ? player.rank - 1 : 0,
				player_rank_index = RewardOf(player.rank).index,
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
			RankRewardRecord record = RewardOf(PlayerOf(SeasonRankings(req.season_idx)).rank);
			Reward reward = new Reward();
			PlayerState.GiveAll(record.reward_index.ToArray(), record.reward_count.ToArray(), reward);
			return new RankingSeasonRewardService.ResponseContext { rank_reward = record };
		}
	}
}
