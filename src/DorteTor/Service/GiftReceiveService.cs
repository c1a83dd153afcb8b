/*
 * Claims one gift: the caller sets Context.gift_idx and calls Request. The reply gives a Player, a
 * gifts list, and the received items, partner inventory and supply boxes.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Receives one mail.
	/// </summary>
	public class GiftReceiveService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/giftreceive"; } }

		public WaitForResponse<GiftReceiveService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GiftReceiveService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// The only request field; set it before Request.
			/// </summary>
			public int gift_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Unlike the claim-all replies, this one has no received currency or experience
			/// fields.
			/// </summary>
			public Param.Player player;
			public List<Param.Gift> gifts;
			public List<Param.Item> recv_items;
			public List<Param.PartnerInven> recv_partner_invens;
			public List<Param.SupplyBox> recv_supply_box;
		}

		public static GiftReceiveService Spawn()
		{
			return ProtocolServicePool.Spawn<GiftReceiveService>();
		}
	}
}
