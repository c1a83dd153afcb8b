/*
 * Fetches a master cup round's reward chart: the caller sets Context.mts_idx, calls Request and
 * reads a list of Param.RankRewardRecord.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The reward chart of a master cup.
	/// </summary>
	public class MastercupRewardInfoService : ProtocolServiceBase
	{
		/// <summary>
		/// Created once with the instance and passed on by Request.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercuprewardinfo"; } }

		public WaitForResponse<MastercupRewardInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupRewardInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Same field name as in the join, ranking and reward requests; set it before Request.
			/// </summary>
			public int mts_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.RankRewardRecord> mastercup_rewards;
		}

		public static MastercupRewardInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupRewardInfoService>();
		}
	}
}
