/*
 * Requests the held supply boxes from /supplyboxlist with an empty Context.
 * SupplyBoxViewModel.RequestSupplyBoxInfo spawns it and on success rebuilds its box list from
 * supply_boxes, merging entries of the same item_idx and keeping earlier new marks.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The supply boxes the player holds.
	/// </summary>
	public class SupplyBoxListService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/supplyboxlist"; } }

		public WaitForResponse<SupplyBoxListService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<SupplyBoxListService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.SupplyBox> supply_boxes;
		}

		public static SupplyBoxListService Spawn()
		{
			return ProtocolServicePool.Spawn<SupplyBoxListService>();
		}
	}
}
