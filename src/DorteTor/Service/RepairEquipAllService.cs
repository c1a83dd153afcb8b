/*
 * Repairs up to four items at /itemrepairall, one per field from user_item_idx_1 to
 * user_item_idx_4, and gets back the Player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Repairs the equipped items.
	/// </summary>
	public class RepairEquipAllService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemrepairall"; } }

		public WaitForResponse<RepairEquipAllService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RepairEquipAllService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Four fixed slots rather than a list. A pooled instance keeps old values in any slot
			/// left unset, so write all four each time.
			/// </summary>
			public int user_item_idx_1;
			public int user_item_idx_2;
			public int user_item_idx_3;
			public int user_item_idx_4;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static RepairEquipAllService Spawn()
		{
			return ProtocolServicePool.Spawn<RepairEquipAllService>();
		}
	}
}
