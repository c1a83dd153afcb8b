/*
 * Ends a running partner catch early at /partnerfishingcomplete, named by biting_idx and paid for
 * according to cost_type. The reply returns the Player and the catch's PartnerBitingInfo.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Ends a partner catch at once for a ticket (cost_type 1) or coral (0).
	/// </summary>
	public class PartnerFishingCompleteService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingcomplete"; } }

		public WaitForResponse<PartnerFishingCompleteService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingCompleteService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int biting_idx;
			/// <summary>
			/// A plain int, not an enum; per the class summary 1 pays with a ticket and 0 with
			/// coral, and no other value is checked here.
			/// </summary>
			public int cost_type;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerBitingInfo biting_info;
		}

		public static PartnerFishingCompleteService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingCompleteService>();
		}
	}
}
