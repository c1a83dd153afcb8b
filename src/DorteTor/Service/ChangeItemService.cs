/*
 * Equips items through /itemchange. Context carries the four user item indexes user_item_idx_1 to
 * user_item_idx_4, Request sends them through NetworkService, and the answer adds no fields.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Equips the given items.
	/// </summary>
	public class ChangeItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemchange"; } }

		public WaitForResponse<ChangeItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ChangeItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// The request has four fixed fields, so one request can carry at most four items.
			/// </summary>
			public int user_item_idx_1;
			public int user_item_idx_2;
			public int user_item_idx_3;
			public int user_item_idx_4;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static ChangeItemService Spawn()
		{
			return ProtocolServicePool.Spawn<ChangeItemService>();
		}
	}
}
