/*
 * Moves a kept fish between aquariums: the caller sets the fish index and both aquarium indices on
 * Context, calls Request, and gets a Param.Fish back.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Moves a kept fish to another aquarium.
	/// </summary>
	public class MoveAquariumFishService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/aquariumfishmove"; } }

		public WaitForResponse<MoveAquariumFishService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MoveAquariumFishService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int user_fish_idx;
			/// <summary>
			/// The source and the destination are sent as two separate ints.
			/// </summary>
			public int from_aquarium_idx;
			public int to_aquarium_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			/// <summary>
			/// Its aquarium_idx field holds an aquarium index for the fish.
			/// </summary>
			public Param.Fish fish;
		}

		public static MoveAquariumFishService Spawn()
		{
			return ProtocolServicePool.Spawn<MoveAquariumFishService>();
		}
	}
}
