/*
 * Fetches the master cup schedules with an empty RequestContext. The reply lists
 * Param.MasterCupSchedule entries, each with its own nested MasterCup.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The master cup schedules.
	/// </summary>
	public class MastercupInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/mastercupinfo"; } }

		public WaitForResponse<MastercupInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MastercupInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Each schedule carries an mts_idx, the same field name that the join, ranking and
			/// reward requests send.
			/// </summary>
			public List<Param.MasterCupSchedule> mastercup_schedules;
		}

		public static MastercupInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<MastercupInfoService>();
		}
	}
}
