/*
 * Requests the fish that bites on a cast. The caller fills Context with the stage and type values,
 * then Request sends it to /bitingfish through NetworkService and returns a wait object for
 * ResponseContext.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Asks which fish bites on this cast.
	/// </summary>
	public class BitingFishService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/bitingfish"; } }

		public WaitForResponse<BitingFishService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BitingFishService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int stage_idx;
			public int mts_idx;
			public int ig_type;
			public int cost_type;
			public int radar_type;
			public int radar_use;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The answer carries the player, the biting fish, a coupon item, retry info, predator
			/// rate and the server's time as a string, each in its own field.
			/// </summary>
			public Param.Player player;
			public Param.BiteFish biteFish;
			public Param.Item coupon_item;
			public Param.RetryInfo retry_info;
			public Param.PredatorRateInfo predator_rate;
			public string server_time;
		}

		public static BitingFishService Spawn()
		{
			return ProtocolServicePool.Spawn<BitingFishService>();
		}
	}
}
