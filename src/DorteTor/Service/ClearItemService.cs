/*
 * Takes off the equipped item of one type through /itemclear. Context.item_type names the type,
 * Request sends it through NetworkService, and the answer adds no fields.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Takes off the equipped item of the given type.
	/// </summary>
	public class ClearItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemclear"; } }

		public WaitForResponse<ClearItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ClearItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int item_type;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		/// <summary>
		/// Spawn takes the instance from ProtocolServicePool, and item_type is set on its Context
		/// before Request.
		/// </summary>
		public static ClearItemService Spawn()
		{
			return ProtocolServicePool.Spawn<ClearItemService>();
		}
	}
}
