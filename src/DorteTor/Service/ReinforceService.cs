/*
 * Reinforces the item user_item_idx at /itemreinforce using cost_Type, cost_Item_Idx and
 * coupon_Index. The reply gives the Player and a separate success flag, so a failed reinforcement
 * still arrives as an ordinary reply alongside code.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Reinforces an item with the chosen cost.
	/// </summary>
	public class ReinforceService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/itemreinforce"; } }

		public WaitForResponse<ReinforceService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ReinforceService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int user_item_idx;
			/// <summary>
			/// These three fields use capitalised suffixes, unlike the rest, and are sent under
			/// these exact names.
			/// </summary>
			public int cost_Type;
			public int cost_Item_Idx;
			public int coupon_Index;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public bool success;
		}

		public static ReinforceService Spawn()
		{
			return ProtocolServicePool.Spawn<ReinforceService>();
		}
	}
}
