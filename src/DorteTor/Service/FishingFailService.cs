/*
 * Reports an escaped fish: the caller fills remain_hp and predator_seen on Context, then calls
 * Request, and the reply returns predator_rate and retry_info.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Reports a fish that got away.
	/// </summary>
	public class FishingFailService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/fishingfail"; } }

		public WaitForResponse<FishingFailService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<FishingFailService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int remain_hp;
			/// <summary>
			/// Declared as int rather than bool, so it is serialized as a number.
			/// </summary>
			public int predator_seen;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Both reply fields are single objects rather than lists.
			/// </summary>
			public Param.PredatorRateInfo predator_rate;
			public Param.RetryInfo retry_info;
		}

		public static FishingFailService Spawn()
		{
			return ProtocolServicePool.Spawn<FishingFailService>();
		}
	}
}
