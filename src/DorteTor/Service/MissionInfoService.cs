/*
 * Fetches one mission: the caller sets Context.mission_idx, calls Request and reads one
 * Param.Mission.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// One mission.
	/// </summary>
	public class MissionInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/missioninfo"; } }

		public WaitForResponse<MissionInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MissionInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Only the caller assigns this, and int fields default to zero, so it stays 0 if left
			/// unset.
			/// </summary>
			public int mission_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Mission mission;
		}

		public static MissionInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<MissionInfoService>();
		}
	}
}
