/*
 * Loads the partner room from /partnerroom with an empty request. The reply holds partner
 * statuses, partner inventory entries, fishbowls and cheers, each as a list; other partner calls
 * return single records of these same types.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The partners, their bag, their fishbowls and their cheers.
	/// </summary>
	public class PartnerRoomService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerroom"; } }

		/// <summary>
		/// There is nothing to set before calling, since the request has no fields.
		/// </summary>
		public WaitForResponse<PartnerRoomService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerRoomService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.PartnerStatus> partners;
			public List<Param.PartnerInven> partner_invens;
			public List<Param.UserFishbowl> user_fishbowls;
			public List<Param.PartnerCheer> partner_cheers;
		}

		public static PartnerRoomService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerRoomService>();
		}
	}
}
