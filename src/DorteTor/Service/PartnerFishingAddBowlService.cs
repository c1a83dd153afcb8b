/*
 * Hands the catch named by biting_idx from partner_idx to fishbowl_id at /partnerfishingaddbowl.
 * The reply gives the Player, the partner's PartnerStatus and the updated UserFishbowl, whose
 * point and max_point the caller can refresh.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Presents a partner's catch to a partner's fishbowl.
	/// </summary>
	public class PartnerFishingAddBowlService : ProtocolServiceBase
	{
		/// <summary>
		/// All three fields should be set on each call, since a pooled instance keeps the values
		/// from its last request.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingaddbowl"; } }

		public WaitForResponse<PartnerFishingAddBowlService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingAddBowlService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int biting_idx;
			public int partner_idx;
			public int fishbowl_id;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerStatus partner_status;
			public Param.UserFishbowl user_fishbowl;
		}

		public static PartnerFishingAddBowlService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingAddBowlService>();
		}
	}
}
