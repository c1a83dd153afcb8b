/*
 * Sends one supply_box_idx to /supplyboxopen through NetworkService.
 * SupplyBoxViewModel.RequestSupplyBoxOpen sets that index. On success it updates the player,
 * lowers that box's count by one, and adds every drop_items and drop_partner_invens entry to the
 * inventories and the reward list.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Opens one supply box and gives its drawn rewards.
	/// </summary>
	public class SupplyBoxOpenService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/supplyboxopen"; } }

		public WaitForResponse<SupplyBoxOpenService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<SupplyBoxOpenService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int supply_box_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public List<Param.Item> drop_items;
			public List<Param.PartnerInven> drop_partner_invens;
		}

		public static SupplyBoxOpenService Spawn()
		{
			return ProtocolServicePool.Spawn<SupplyBoxOpenService>();
		}
	}
}
