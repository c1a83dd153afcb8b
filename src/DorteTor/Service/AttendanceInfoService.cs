/*
 * Asks the server at /attendanceinfo whether today is attended. Spawn takes an instance from
 * ProtocolServicePool, Request sends it with its empty Context through NetworkService, and the
 * answer comes back as ResponseContext.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Today's attendance state.
	/// </summary>
	public class AttendanceInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/attendanceinfo"; } }

		public WaitForResponse<AttendanceInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<AttendanceInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// True when the server reports the player as attended today; it is the only field this
			/// answer adds.
			/// </summary>
			public bool is_attended;
		}

		public static AttendanceInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<AttendanceInfoService>();
		}
	}
}
