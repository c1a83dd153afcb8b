/*
 * Sells the landed fish through /caughtfishsell. As with the put request, its Context adds no
 * fields, and the answer returns only the player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Sells the landed fish.
	/// </summary>
	public class CaughtFishSellService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/caughtfishsell"; } }

		/// <summary>
		/// Request passes this instance and its Context to NetworkService and returns the wait
		/// object for ResponseContext.
		/// </summary>
		public WaitForResponse<CaughtFishSellService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<CaughtFishSellService, ResponseContext>(this, Context, _showIndicator);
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

		public static CaughtFishSellService Spawn()
		{
			return ProtocolServicePool.Spawn<CaughtFishSellService>();
		}
	}
}
