/*
 * Accepts a mission: the caller sets Context.mission_idx and calls Request, and gets a
 * Param.Mission back.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Accepts a mission.
	/// </summary>
	public class MissionAcceptService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/missionaccept"; } }

		public WaitForResponse<MissionAcceptService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MissionAcceptService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// The only request value. MissionGiveupService, MissionInfoService and
			/// MissionRewardService send the same field.
			/// </summary>
			public int mission_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// A single Mission, carrying state and count.
			/// </summary>
			public Param.Mission mission;
		}

		public static MissionAcceptService Spawn()
		{
			return ProtocolServicePool.Spawn<MissionAcceptService>();
		}
	}
}
