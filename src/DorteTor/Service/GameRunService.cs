/*
 * Starts a session: the caller fills the identity, device, platform, language, profile image and
 * version fields of Context and calls Request. The reply returns only the nickname.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Signs the account in to the game server.
	/// </summary>
	public class GameRunService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gamerun"; } }

		public WaitForResponse<GameRunService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GameRunService, ResponseContext>(this, Context, _showIndicator);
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
			/// The version is sent twice, as a number here and as a string in ver_name.
			/// </summary>
			public int ver_code;
			public string ver_name;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// The only field this reply adds to ResponseContextBase.
			/// </summary>
			public string nickname;
		}

		public static GameRunService Spawn()
		{
			return ProtocolServicePool.Spawn<GameRunService>();
		}
	}
}
