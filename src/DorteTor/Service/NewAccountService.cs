/*
 * Creates an account: the caller fills identity, device, platform, language, profile image and
 * nickname on Context and calls Request. The reply adds nothing to ResponseContextBase.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Creates the account with the chosen nickname.
	/// </summary>
	public class NewAccountService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/newaccount"; } }

		public WaitForResponse<NewAccountService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<NewAccountService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public string id;
			public string device;
			public string device_id;
			public string device_name;
			public string platform;
			public string platform_id;
			public string lang;
			public string pf_img;
			/// <summary>
			/// The one field that GameRunService's request lacks; that request sends ver_code and
			/// ver_name instead.
			/// </summary>
			public string nickname;
		}

		/// <summary>
		/// Empty, so nothing about the new account comes back here.
		/// </summary>
		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static NewAccountService Spawn()
		{
			return ProtocolServicePool.Spawn<NewAccountService>();
		}
	}
}
