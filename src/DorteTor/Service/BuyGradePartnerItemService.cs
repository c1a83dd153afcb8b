/*
 * Buys a grade shop partner item through /gradeshopbuypartneritem. Spawn draws the instance from
 * ProtocolServicePool, Context carries grade_shop_idx and gs_purchase_key, and Request returns a
 * wait object whose answer holds the player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Buys a partner item of the grade shop.
	/// </summary>
	public class BuyGradePartnerItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gradeshopbuypartneritem"; } }

		public WaitForResponse<BuyGradePartnerItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BuyGradePartnerItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int grade_shop_idx;
			public int gs_purchase_key;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The answer has no partner inventory field; it holds only the player.
			/// </summary>
			public Param.Player player;
		}

		public static BuyGradePartnerItemService Spawn()
		{
			return ProtocolServicePool.Spawn<BuyGradePartnerItemService>();
		}
	}
}
