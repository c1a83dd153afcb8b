/*
 * Starts a partner catch at /partnerfishingcasting from stage_idx, partner_idx and hook_multiple.
 * The reply holds the Player and a PartnerBitingInfo; the later result, sell, put and complete
 * calls take a biting_idx instead of these fields.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Sends a partner fishing at a stage, baited with hook_multiple times its hook cost.
	/// </summary>
	public class PartnerFishingCastingService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingcasting"; } }

		public WaitForResponse<PartnerFishingCastingService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingCastingService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int stage_idx;
			public int partner_idx;
			/// <summary>
			/// The multiplier on the hook cost; this code does not check its range, so zero or a
			/// large value is sent as given.
			/// </summary>
			public int hook_multiple;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerBitingInfo biting_info;
		}

		public static PartnerFishingCastingService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingCastingService>();
		}
	}
}
