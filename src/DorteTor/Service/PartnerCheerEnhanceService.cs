/*
 * Posts partner_idx and cheer_id to /partnercheerenhance and reads back the updated Player and a
 * PartnerCheer. A pooled instance may be reused, so set both Context fields before calling
 * Request.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Unlocks or raises a partner's cheer.
	/// </summary>
	public class PartnerCheerEnhanceService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnercheerenhance"; } }

		public WaitForResponse<PartnerCheerEnhanceService, ResponseContext> Request(bool _showIndicator = true)
		{
			// Passes this service and its Context to NetworkService; _showIndicator is forwarded
			// unchanged and defaults to true.
			return NetworkService.Request<PartnerCheerEnhanceService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			public int cheer_id;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerCheer partner_cheer;
		}

		public static PartnerCheerEnhanceService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerCheerEnhanceService>();
		}
	}
}
