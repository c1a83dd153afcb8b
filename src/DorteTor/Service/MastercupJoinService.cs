/*
 * Joins a master cup round: the caller sets Context.mts_idx and calls Request. The reply adds
 * nothing to ResponseContextBase.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Joins a master cup.
	/// </summary>
	public class MastercupJoinService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercupjoin"; } }

		public WaitForResponse<MastercupJoinService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupJoinService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// The only value sent; set it before Request.
			/// </summary>
			public int mts_idx;
		}

		/// <summary>
		/// Empty; the reply carries only ResponseContextBase members.
		/// </summary>
		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static MastercupJoinService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupJoinService>();
		}
	}
}
