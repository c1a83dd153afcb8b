/*
 * Claims one season's ranking reward at /rankingseasonreward by season_idx. The reply is a single
 * RankRewardRecord; no updated Player is returned.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Receives the reward of a ranking season.
	/// </summary>
	public class RankingSeasonRewardService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/rankingseasonreward"; } }

		public WaitForResponse<RankingSeasonRewardService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RankingSeasonRewardService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Pooled reuse keeps the last season_idx, so set it before each claim.
			/// </summary>
			public int season_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.RankRewardRecord rank_reward;
		}

		public static RankingSeasonRewardService Spawn()
		{
			return ProtocolServicePool.Spawn<RankingSeasonRewardService>();
		}
	}
}
