/*
 * Fetches rankings for a master cup round during play: the caller sets Context.mts_idx, calls
 * Request and reads a Param.Ranking list.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The ranking of a master cup shown while fishing.
	/// </summary>
	public class MastercupRankingInGameInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercuprankingingame"; } }

		public WaitForResponse<MastercupRankingInGameInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupRankingInGameInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int mts_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The only reply field. MastercupRankingInfoService takes the same mts_idx and also
			/// returns the player's rank, status and reward state.
			/// </summary>
			public List<Param.Ranking> rankings;
		}

		public static MastercupRankingInGameInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupRankingInGameInfoService>();
		}
	}
}
