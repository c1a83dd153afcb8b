/*
 * Fetches the player's running daily packages through /dailypackageinfo. The request Context is
 * empty, and the answer lists the packages in active_ds_prdcts.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The daily packages the player has running.
	/// </summary>
	public class DailyPackageInfoService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/dailypackageinfo"; } }

		/// <summary>
		/// Request sends through NetworkService. Pass false for _showIndicator to send without the
		/// indicator; it defaults to true.
		/// </summary>
		public WaitForResponse<DailyPackageInfoService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<DailyPackageInfoService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{

		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.DSProductInfo> active_ds_prdcts;
		}

		public static DailyPackageInfoService Spawn()
		{
			return ProtocolServicePool.Spawn<DailyPackageInfoService>();
		}
	}
}
