/*
 * Loads the grade shop list from /gradeshoplist with an empty request. Each UserGradeItem pairs a
 * grade_shop_idx with gs_purchase_key and is_soldout. The reply also carries reset_count and time.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The grade shop's list.
	/// </summary>
	public class ReadGradeItemService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/gradeshoplist"; } }

		public WaitForResponse<ReadGradeItemService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ReadGradeItemService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.UserGradeItem> user_grade_item_list;
			public int reset_count;
			/// <summary>
			/// Kept as a string, so any parsing is left to the caller.
			/// </summary>
			public string time;
		}

		public static ReadGradeItemService Spawn()
		{
			return ProtocolServicePool.Spawn<ReadGradeItemService>();
		}
	}
}
