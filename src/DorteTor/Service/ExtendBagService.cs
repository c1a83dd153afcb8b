/*
 * Requests more bag slots: Spawn takes an instance from ProtocolServicePool, Request hands it and
 * its Context to NetworkService.Request, and the reply's ResponseContext carries a Param.Player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Buys more bag slots.
	/// </summary>
	public class ExtendBagService : ProtocolServiceBase
	{
		/// <summary>
		/// Sent as the request body; this call adds no fields beyond RequestContextBase.
		/// </summary>
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/bagextend"; } }

		public WaitForResponse<ExtendBagService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ExtendBagService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static ExtendBagService Spawn()
		{
			return ProtocolServicePool.Spawn<ExtendBagService>();
		}
	}
}
