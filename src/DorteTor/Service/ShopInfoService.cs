/*
 * Fetches the shop state from /shopinfo with an empty request. Spawn takes a pooled instance and
 * Request passes it to NetworkService. ShopViewModel.RequestShopInfo copies the response into its
 * shop info, turning null fields into empty ones.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The shop's categories and tabs, the player's purchase counts and the sale events.
	/// </summary>
	public class ShopInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/shopinfo"; } }

		public WaitForResponse<ShopInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ShopInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{

		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Paired by position with tap_category_idx: the tab at index i belongs to the category
			/// at index i.
			/// </summary>
			public int[] shop_category_idx;
			public int[] tap_category_idx;
			public List<Param.ShopProduct> products;
			public List<Param.Event> events;
		}

		public static ShopInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<ShopInfoService>();
		}
	}
}
