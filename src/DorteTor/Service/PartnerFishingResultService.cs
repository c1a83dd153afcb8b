/*
 * Collects a finished partner catch by biting_idx at /partnerfishingresult. The reply holds the
 * Player and reward_info, a list of RewardItem entries of index and count. Put, sell and this call
 * all use the same biting_idx field.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Takes a finished partner catch and its rewards.
	/// </summary>
	public class PartnerFishingResultService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingresult"; } }

		public WaitForResponse<PartnerFishingResultService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingResultService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// A pooled instance keeps the last value, so assign it before each Request.
			/// </summary>
			public int biting_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public List<Param.RewardItem> reward_info;
		}

		public static PartnerFishingResultService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingResultService>();
		}
	}
}
