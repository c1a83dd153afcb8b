/*
 * Claims hook gifts in one call with an empty RequestContext. The reply gives a Player, a gifts
 * list, and the received currencies, experience, items and partner inventory.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Receives every mail of hooks.
	/// </summary>
	public class GiftReceiveAllHooksService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/giftreceiveallhooks"; } }

		public WaitForResponse<GiftReceiveAllHooksService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GiftReceiveAllHooksService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public List<Param.Gift> gifts;
			public Param.Currency recv_currencies;
			/// <summary>
			/// A single int, while items and partner inventory come as lists.
			/// </summary>
			public int recv_exp;
			public List<Param.Item> recv_items;
			/// <summary>
			/// Unlike GiftReceiveAllItemsService, this reply has no supply box list.
			/// </summary>
			public List<Param.PartnerInven> recv_partner_invens;
		}

		public static GiftReceiveAllHooksService Spawn()
		{
			return ProtocolServicePool.Spawn<GiftReceiveAllHooksService>();
		}
	}
}
