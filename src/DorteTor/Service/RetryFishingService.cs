/*
 * Uses up a retry of stage_idx at /retryfishing. The reply gives the Player and a RetryInfo
 * holding count and remain_hp.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Spends a retry of the stage.
	/// </summary>
	public class RetryFishingService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/retryfishing"; } }

		public WaitForResponse<RetryFishingService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RetryFishingService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int stage_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			/// <summary>
			/// RetryFishingEndService sends the same stage_idx but gets none of this back.
			/// </summary>
			public Param.RetryInfo retry_info;
		}

		public static RetryFishingService Spawn()
		{
			return ProtocolServicePool.Spawn<RetryFishingService>();
		}
	}
}
