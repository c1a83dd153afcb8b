/*
 * Sells aquarium fish named in user_fish_idxs at /aquariumfishsell and gets back only the Player.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Sells kept fish at their grown price.
	/// </summary>
	public class SellAquariumFishService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/aquariumfishsell"; } }

		public WaitForResponse<SellAquariumFishService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<SellAquariumFishService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// One list covers several fish. A reused instance keeps the same list object, so clear
			/// or replace it before each sale.
			/// </summary>
			public List<int> user_fish_idxs;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
		}

		public static SellAquariumFishService Spawn()
		{
			return ProtocolServicePool.Spawn<SellAquariumFishService>();
		}
	}
}
