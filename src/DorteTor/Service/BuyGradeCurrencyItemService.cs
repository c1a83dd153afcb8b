/*
 * Buys a grade shop currency through /gradeshopbuycurrency. The caller sets grade_shop_idx and
 * gs_purchase_key on Context, Request sends them through NetworkService, and the answer holds only
 * the player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Buys a currency of the grade shop.
	/// </summary>
	public class BuyGradeCurrencyItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gradeshopbuycurrency"; } }

		public WaitForResponse<BuyGradeCurrencyItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BuyGradeCurrencyItemService, ResponseContext>(this, Context, _showIndicator);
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

		/// <summary>
		/// Spawn takes the instance from ProtocolServicePool, and the caller fills Context on that
		/// instance before calling Request.
		/// </summary>
		public static BuyGradeCurrencyItemService Spawn()
		{
			return ProtocolServicePool.Spawn<BuyGradeCurrencyItemService>();
		}
	}
}
