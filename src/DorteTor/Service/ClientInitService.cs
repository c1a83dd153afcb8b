/*
 * Sends the client's device, env, version code and version name to /clientinit through
 * NetworkService. The answer gives the content server URL for the data along with the data's
 * version code and name.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Checks the client's version and signature and answers the data version and its content server.
	/// </summary>
	public class ClientInitService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/clientinit"; } }

		public WaitForResponse<ClientInitService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ClientInitService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public string device;
			public string env;
			public int ver_code;
			public string ver_name;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// gd_cdn_url, gd_ver_code and gd_ver_name arrive in one answer, so the data version
			/// and the place to get it come together.
			/// </summary>
			public string gd_cdn_url;
			public int gd_ver_code;
			public string gd_ver_name;
		}

		public static ClientInitService Spawn()
		{
			return ProtocolServicePool.Spawn<ClientInitService>();
		}
	}
}
