/*
 * Fetches the player's gifts: Spawn gives an instance, Request sends an empty RequestContext, and
 * the ResponseContext holds a list of Param.Gift.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The player's mail.
	/// </summary>
	public class GiftListService : ProtocolServiceBase
	{
		/// <summary>
		/// Has no fields of its own, so nothing needs setting before Request.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/giftlist"; } }

		public WaitForResponse<GiftListService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GiftListService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Same element type as the gifts lists in the receive replies.
			/// </summary>
			public List<Param.Gift> gifts;
		}

		public static GiftListService Spawn()
		{
			return ProtocolServicePool.Spawn<GiftListService>();
		}
	}
}
