/*
 * Trades an item through /itemtrade. Context names the held item (user_item_idx), the trade table
 * entry (item_trade_idx) and item_trade_count, and Request sends them through NetworkService.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Trades an item for another by the item trade table.
	/// </summary>
	public class ExchangeItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemtrade"; } }

		public WaitForResponse<ExchangeItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ExchangeItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int user_item_idx;
			public int item_trade_idx;
			public int item_trade_count;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The answer returns the player, succes_type and two result fields: one an item and
			/// one a partner inventory entry.
			/// </summary>
			public Param.Player player;
			public int succes_type;
			public Param.Item exchange_item;
			public Param.PartnerInven exchange_partner_item;
		}

		public static ExchangeItemService Spawn()
		{
			return ProtocolServicePool.Spawn<ExchangeItemService>();
		}
	}
}
