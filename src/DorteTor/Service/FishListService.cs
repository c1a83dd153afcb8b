/*
 * Fetches the kept fishes: the caller takes an instance from Spawn, sets Context.aquarium_idx,
 * then calls Request, whose WaitForResponse yields a ResponseContext holding a list of Param.Fish.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The fishes kept in the player's fish tank.
	/// </summary>
	public class FishListService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/fishlist"; } }

		public WaitForResponse<FishListService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<FishListService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Set this before Request, since Request passes the Context object as it stands at
			/// that moment.
			/// </summary>
			public int aquarium_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.Fish> fishes;
		}

		public static FishListService Spawn()
		{
			return ProtocolServicePool.Spawn<FishListService>();
		}
	}
}
