/*
 * Requests the season list and one season's ranking from /rankingseason by season_idx. The reply
 * echoes season_idx and lists seasons and ranking rows. It also has the player's own row,
 * next_rank, player_rank_index and whether the player's season reward was already received.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The seasons and the ranking of one season.
	/// </summary>
	public class RankingSeasonInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/rankingseason"; } }

		public WaitForResponse<RankingSeasonInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RankingSeasonInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Reused instances keep this value, so set it for each season requested.
			/// </summary>
			public int season_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public int season_idx;
			public List<Param.RankingSeason> seasons;
			public List<Param.Ranking> rankings;
			public Param.Ranking player_rank;
			public int next_rank;
			public int player_rank_index;
			public bool player_reward_received;
		}

		public static RankingSeasonInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<RankingSeasonInfoService>();
		}
	}
}
