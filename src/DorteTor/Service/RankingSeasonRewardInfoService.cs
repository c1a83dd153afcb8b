/*
 * Fetches the ranking reward chart from /rankingseasonrewardinfo with an empty request. Each
 * RankRewardRecord marks a tier by min_rank and max_rank, with rank_type saying how to read those
 * bounds, and carries three lists of reward type, index and count.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The reward chart of the ranking seasons.
	/// </summary>
	public class RankingSeasonRewardInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/rankingseasonrewardinfo"; } }

		public WaitForResponse<RankingSeasonRewardInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RankingSeasonRewardInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.RankRewardRecord> rank_rewards;
		}

		public static RankingSeasonRewardInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<RankingSeasonRewardInfoService>();
		}
	}
}
