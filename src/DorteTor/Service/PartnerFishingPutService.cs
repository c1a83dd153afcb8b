/*
 * Moves a partner catch, named by biting_idx, into an aquarium through /partnerfishingput. The
 * reply returns the Player and the resulting Fish record.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Keeps a partner's catch in an aquarium.
	/// </summary>
	public class PartnerFishingPutService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishingput"; } }

		public WaitForResponse<PartnerFishingPutService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishingPutService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Set it on every call; otherwise a pooled instance sends the previous catch again.
			/// </summary>
			public int biting_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Fish fish;
		}

		public static PartnerFishingPutService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishingPutService>();
		}
	}
}
