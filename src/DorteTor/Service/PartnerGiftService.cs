/*
 * Gives items from the partner bag to partner_idx at /partnergift. The items are named by
 * user_partner_item_idxs, with their counts in a second list. Only the partner's PartnerStatus
 * comes back; no Player is returned.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Gives bag items to a partner for affection.
	/// </summary>
	public class PartnerGiftService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnergift"; } }

		public WaitForResponse<PartnerGiftService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerGiftService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			/// <summary>
			/// Both lists belong to the reused Context, so clear or replace them before each
			/// request.
			/// </summary>
			public List<int> user_partner_item_idxs;
			public List<int> counts;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.PartnerStatus partner_status;
		}

		public static PartnerGiftService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerGiftService>();
		}
	}
}
