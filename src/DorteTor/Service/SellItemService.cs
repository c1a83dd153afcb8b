/*
 * Builds and sends the sell request. Spawn takes an instance from ProtocolServicePool, the caller
 * fills Context with the item's index, type and count, and Request hands this and Context to
 * NetworkService for /itemsell. The response brings back the updated player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Sells an item of the bag.
	/// </summary>
	public class SellItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemsell"; } }

		public WaitForResponse<SellItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<SellItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int user_item_idx;
			public int item_type;
			public int item_count;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static SellItemService Spawn()
		{
			return ProtocolServicePool.Spawn<SellItemService>();
		}
	}
}
