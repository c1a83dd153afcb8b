/*
 * Posts an empty Context to /tierup through NetworkService after Spawn takes a pooled instance.
 * The response returns the player record, the only field it adds to ResponseContextBase.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Raises the player's tier.
	/// </summary>
	public class TierUpService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/tierup"; } }

		public WaitForResponse<TierUpService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<TierUpService, ResponseContext>(this, Context, _showIndicator);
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

		public static TierUpService Spawn()
		{
			return ProtocolServicePool.Spawn<TierUpService>();
		}
	}
}
