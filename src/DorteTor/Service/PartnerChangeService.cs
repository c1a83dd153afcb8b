/*
 * Sends partner_idx to /partnerchange and gets back only code and perform_missions from
 * ResponseContextBase. Instances come from ProtocolServicePool, so fill Context before calling
 * Request.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Makes another partner the one fishing with the player.
	/// </summary>
	public class PartnerChangeService : ProtocolServiceBase
	{
		/// <summary>
		/// A reused instance keeps the previous partner_idx, so set it on every call.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerchange"; } }

		public WaitForResponse<PartnerChangeService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerChangeService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static PartnerChangeService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerChangeService>();
		}
	}
}
