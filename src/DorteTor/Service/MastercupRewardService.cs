/*
 * Claims a master cup round's reward by sending Context.mts_idx. The reply adds nothing to
 * ResponseContextBase, so no received items or Player come back.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Receives the reward of a master cup.
	/// </summary>
	public class MastercupRewardService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercupreward"; } }

		public WaitForResponse<MastercupRewardService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupRewardService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Must be set before Request.
			/// </summary>
			public int mts_idx;
		}

		/// <summary>
		/// Empty, unlike MissionRewardService, whose reply lists what was received.
		/// </summary>
		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static MastercupRewardService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupRewardService>();
		}
	}
}
