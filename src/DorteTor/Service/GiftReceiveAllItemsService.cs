/*
 * Claims gifts in one call with an empty RequestContext. The reply carries a Player, a gifts list,
 * and the received currencies, experience, items, partner inventory and supply boxes.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Receives every mail but the hooks.
	/// </summary>
	public class GiftReceiveAllItemsService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/giftreceiveallitems"; } }

		public WaitForResponse<GiftReceiveAllItemsService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GiftReceiveAllItemsService, ResponseContext>(this, Context, _showIndicator);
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
			/// Experience comes as one int, and currencies as one Currency holding all four
			/// amounts.
			/// </summary>
			public int recv_exp;
			public List<Param.Item> recv_items;
			public List<Param.PartnerInven> recv_partner_invens;
			/// <summary>
			/// The name is singular though the field is a list. GiftReceiveService uses the same
			/// name.
			/// </summary>
			public List<Param.SupplyBox> recv_supply_box;
		}

		public static GiftReceiveAllItemsService Spawn()
		{
			return ProtocolServicePool.Spawn<GiftReceiveAllItemsService>();
		}
	}
}
