/*
 * Abandons a mission: the caller sets Context.mission_idx and calls Request, and the reply holds
 * one Param.Mission.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Gives up a mission.
	/// </summary>
	public class MissionGiveupService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/missiongiveup"; } }

		public WaitForResponse<MissionGiveupService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MissionGiveupService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Set this before Request; it is sent as given.
			/// </summary>
			public int mission_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Same shape as MissionAcceptService's reply, so both can be read the same way.
			/// </summary>
			public Param.Mission mission;
		}

		public static MissionGiveupService Spawn()
		{
			return ProtocolServicePool.Spawn<MissionGiveupService>();
		}
	}
}
