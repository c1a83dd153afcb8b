/*
 * Puts the landed fish into the tank through /caughtfishput. The request Context adds no fields,
 * and the answer returns the player and the fish.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Puts the landed fish into the fish tank.
	/// </summary>
	public class CaughtFishPutService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/caughtfishput"; } }

		public WaitForResponse<CaughtFishPutService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<CaughtFishPutService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Fish fish;
		}

		/// <summary>
		/// Spawn takes the instance from ProtocolServicePool. Request then sends it through
		/// NetworkService, showing the indicator unless false is passed.
		/// </summary>
		public static CaughtFishPutService Spawn()
		{
			return ProtocolServicePool.Spawn<CaughtFishPutService>();
		}
	}
}
