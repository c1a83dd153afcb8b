/*
 * Refreshes the grade shop with an empty RequestContext. The reply returns a Player, the grade
 * item list, a reset count and a time string.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Refreshes the grade shop's list.
	/// </summary>
	public class GradeShopRefreshService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gradeshoprefresh"; } }

		public WaitForResponse<GradeShopRefreshService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<GradeShopRefreshService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public List<Param.UserGradeItem> user_grade_item_list;
			/// <summary>
			/// An int taken from the server; this class neither changes nor checks it.
			/// </summary>
			public int reset_count;
			/// <summary>
			/// Kept as a string; nothing here parses it, so callers convert it themselves.
			/// </summary>
			public string time;
		}

		public static GradeShopRefreshService Spawn()
		{
			return ProtocolServicePool.Spawn<GradeShopRefreshService>();
		}
	}
}
