/*
 * Links a platform account: the caller sets platform, platform_id and pf_img on Context and calls
 * Request, then reads the level and nickname from the reply.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Links the guest account to a platform account.
	/// </summary>
	public class LinkPlatformService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/linkplatform"; } }

		public WaitForResponse<LinkPlatformService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<LinkPlatformService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// GameRunService and NewAccountService send these same three names, each in its own
			/// copy of the fields.
			/// </summary>
			public string platform;
			public string platform_id;
			public string pf_img;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public int level;
			public string nickname;
		}

		public static LinkPlatformService Spawn()
		{
			return ProtocolServicePool.Spawn<LinkPlatformService>();
		}
	}
}
