/*
 * Buys a shop product through /buyproduct. Context carries product_idx and, for a store product,
 * the store's receipt as a string, and Request sends them through NetworkService.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Buys a shop product; a store product sends the store's receipt.
	/// </summary>
	public class BuyProductService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/buyproduct"; } }

		public WaitForResponse<BuyProductService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BuyProductService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int product_idx;
			public string receipt;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The answer returns the player plus three lists in separate fields: items, partner
			/// inventory entries and supply boxes.
			/// </summary>
			public Param.Player player;
			public List<Param.Item> items;
			public List<Param.PartnerInven> partner_invens;
			public List<Param.SupplyBox> supply_boxes;
		}

		public static BuyProductService Spawn()
		{
			return ProtocolServicePool.Spawn<BuyProductService>();
		}
	}
}
