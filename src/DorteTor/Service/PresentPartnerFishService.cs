/*
 * Sends fish_idx to the fishbowl_id of partner_idx at /partnerfishpresent, and the reply gives
 * only PartnerStatus and UserFishbowl. PartnerFishingAddBowlService does the same for partner
 * catches but names them by biting_idx.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Gives the landed fish to a partner's fishbowl.
	/// </summary>
	public class PresentPartnerFishService : ProtocolServiceBase
	{
		/// <summary>
		/// A pooled instance keeps all three values from its last request.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishpresent"; } }

		public WaitForResponse<PresentPartnerFishService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PresentPartnerFishService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			public int fish_idx;
			public int fishbowl_id;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.PartnerStatus partner_status;
			public Param.UserFishbowl user_fishbowl;
		}

		public static PresentPartnerFishService Spawn()
		{
			return ProtocolServicePool.Spawn<PresentPartnerFishService>();
		}
	}
}
