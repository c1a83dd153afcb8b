/*
 * Asks /partnerfishinginfo for the partner catches under way, using an empty RequestContext, so a
 * reused instance carries nothing over. The reply lists PartnerBitingInfo entries and
 * hook_max_multiple.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The partner catches under way and the most hooks one cast may bait.
	/// </summary>
	public class PartnerFishingInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishinginfo"; } }

		public WaitForResponse<PartnerFishingInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The upper bound on hooks for one cast; the caller can use it to limit hook_multiple
			/// before calling PartnerFishingCastingService.
			/// </summary>
			public int hook_max_multiple;
			public List<Param.PartnerBitingInfo> biting_infos;
		}

		public static PartnerFishingInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingInfoService>();
		}
	}
}
