/*
 * Ends the retries of stage_idx at /retryfishingend; only code and perform_missions come back.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Gives up the retries of the stage.
	/// </summary>
	public class RetryFishingEndService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/retryfishingend"; } }

		public WaitForResponse<RetryFishingEndService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RetryFishingEndService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// RetryFishingService takes the same stage_idx. A pooled instance keeps the last
			/// value, so set it each time.
			/// </summary>
			public int stage_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static RetryFishingEndService Spawn()
		{
			return ProtocolServicePool.Spawn<RetryFishingEndService>();
		}
	}
}
