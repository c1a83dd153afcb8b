/*
 * Sends the advertising flag to /advertisereward. Spawn takes a pooled instance, the caller sets
 * Context.advertising, and Request passes both to NetworkService. The response brings the updated
 * player and a single Currency value in drop_currencies, not a list.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Receives the reward of a watched advertisement.
	/// </summary>
	public class UserAdvertiseRewardService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/advertisereward"; } }

		public WaitForResponse<UserAdvertiseRewardService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<UserAdvertiseRewardService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public bool advertising;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Currency drop_currencies;
		}

		public static UserAdvertiseRewardService Spawn()
		{
			return ProtocolServicePool.Spawn<UserAdvertiseRewardService>();
		}
	}
}
