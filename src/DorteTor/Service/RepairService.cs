/*
 * Repairs one item, user_item_idx, at /itemrepair; apart from the base fields, the reply holds
 * only the Player.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Repairs an item.
	/// </summary>
	public class RepairService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemrepair"; } }

		public WaitForResponse<RepairService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<RepairService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Set it on each call, because a reused instance keeps the previous index.
			/// </summary>
			public int user_item_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static RepairService Spawn()
		{
			return ProtocolServicePool.Spawn<RepairService>();
		}
	}
}
