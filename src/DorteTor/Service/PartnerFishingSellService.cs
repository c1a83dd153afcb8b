/*
 * Sells a partner catch by biting_idx at /partnerfishingsell; only the Player comes back, along
 * with the base code and perform_missions.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Sells a partner's catch.
	/// </summary>
	public class PartnerFishingSellService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingsell"; } }

		public WaitForResponse<PartnerFishingSellService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingSellService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// A pooled instance keeps the last value, so an unset field sends the previous catch
			/// again.
			/// </summary>
			public int biting_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static PartnerFishingSellService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingSellService>();
		}
	}
}
