/*
 * Sends an aquarium purchase to /aquariumbuy. Context.aquarium_idx names the tank, Request posts
 * it through NetworkService, and the answer returns the player and the aquarium.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Buys an aquarium with the cost of its tb_FishTank record.
	/// </summary>
	public class BuyAquariumService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/aquariumbuy"; } }

		/// <summary>
		/// _showIndicator is passed to NetworkService unchanged and defaults to true.
		/// </summary>
		public WaitForResponse<BuyAquariumService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<BuyAquariumService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int aquarium_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Aquarium aquarium;
		}

		public static BuyAquariumService Spawn()
		{
			return ProtocolServicePool.Spawn<BuyAquariumService>();
		}
	}
}
