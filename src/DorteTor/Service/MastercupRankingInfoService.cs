/*
 * Fetches a master cup round's full ranking: the caller sets Context.mts_idx and calls Request.
 * The reply adds a status, the player's rank, the next rank, a renewal time and reward state to
 * the list.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The ranking of a master cup.
	/// </summary>
	public class MastercupRankingInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercupranking"; } }

		public WaitForResponse<MastercupRankingInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupRankingInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int mts_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public int mts_status;
			public List<Param.Ranking> rankings;
			public Param.Ranking player_rank;
			public int next_rank;
			/// <summary>
			/// A string, not parsed by this class.
			/// </summary>
			public string next_renew_time;
			public int player_reward_index;
			/// <summary>
			/// Paired with player_reward_index, so the reward slot and whether it was taken arrive
			/// together.
			/// </summary>
			public bool player_reward_received;
		}

		public static MastercupRankingInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupRankingInfoService>();
		}
	}
}
