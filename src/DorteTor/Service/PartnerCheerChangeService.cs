/*
 * Sends partner_idx and cheer_id to /partnercheerchange. The reply carries only code and
 * perform_missions from ResponseContextBase, so no updated cheer record comes back from this call.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Makes another cheer the one a partner uses.
	/// </summary>
	public class PartnerCheerChangeService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		/// <summary>
		/// ProtocolServiceBase.GetUrl reads this by reflection under the name Url, so it must stay
		/// a public string property with that name.
		/// </summary>
		public string Url { get { return "/partnercheerchange"; } }

		public WaitForResponse<PartnerCheerChangeService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerCheerChangeService, ResponseContext>(this, Context, _showIndicator);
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
		}

		public static PartnerCheerChangeService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerCheerChangeService>();
		}
	}
}
