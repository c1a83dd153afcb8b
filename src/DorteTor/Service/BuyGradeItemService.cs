/*
 * Buys a grade shop item through /gradeshopbuyitem, with the same request and answer shape as the
 * currency and partner purchases: grade_shop_idx and gs_purchase_key go out, and the player comes
 * back.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Buys an item of the grade shop.
	/// </summary>
	public class BuyGradeItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gradeshopbuyitem"; } }

		/// <summary>
		/// Request sends this instance's Context, so its fields must be set before the call.
		/// </summary>
		public WaitForResponse<BuyGradeItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BuyGradeItemService, ResponseContext>(this, Context, _showIndicator);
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
			public Param.Player player;
		}

		public static BuyGradeItemService Spawn()
		{
			return ProtocolServicePool.Spawn<BuyGradeItemService>();
		}
	}
}
