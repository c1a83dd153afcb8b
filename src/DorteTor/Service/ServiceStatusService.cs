/*
 * Sends the device, language, and version code and name to /servicestatus. Spawn takes a pooled
 * instance, the caller fills Context, and Request passes both to NetworkService. The response's
 * status, gs_host and gs_port go back to the caller; this class stores none of them.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Asks the status server whether the service is open and which game server to use.
	/// </summary>
	public class ServiceStatusService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/servicestatus"; } }

		public WaitForResponse<ServiceStatusService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ServiceStatusService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public string device;
			public string lang;
			public int ver_code;
			public string ver_name;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public int status;
			public string gs_host;
			public int gs_port;
		}

		public static ServiceStatusService Spawn()
		{
			return ProtocolServicePool.Spawn<ServiceStatusService>();
		}
	}
}
