/*
 * Buys the next slot step of an aquarium through /aquariumextend. Context.aquarium_idx names the
 * tank, Request sends it through NetworkService, and the answer returns the player and the
 * aquarium.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Buys the next slot step of an aquarium.
	/// </summary>
	public class ExtendAquariumService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/aquariumextend"; } }

		public WaitForResponse<ExtendAquariumService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<ExtendAquariumService, ResponseContext>(this, Context, _showIndicator);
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

		/// <summary>
		/// Spawn takes the instance from ProtocolServicePool. The request shape matches the
		/// aquarium purchase, and only the path differs.
		/// </summary>
		public static ExtendAquariumService Spawn()
		{
			return ProtocolServicePool.Spawn<ExtendAquariumService>();
		}
	}
}
