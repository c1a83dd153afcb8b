/*
 * Lists missions: the caller sets Context.mission_type and calls Request, and the reply holds a
 * Param.Mission list.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The missions of a type (-1: every type).
	/// </summary>
	public class MissionInfoListService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/missionlist"; } }

		public WaitForResponse<MissionInfoListService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MissionInfoListService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// An int, so if the caller never sets it the default of 0 is sent.
			/// </summary>
			public int mission_type;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Each Mission in the list has its own type field.
			/// </summary>
			public List<Param.Mission> missions;
		}

		public static MissionInfoListService Spawn()
		{
			return ProtocolServicePool.Spawn<MissionInfoListService>();
		}
	}
}
