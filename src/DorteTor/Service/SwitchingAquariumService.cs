/*
 * Sends aquarium_idx to /aquariumswitch. Spawn takes a pooled instance, the caller sets
 * Context.aquarium_idx, and Request passes both to NetworkService. The response declares no fields
 * beyond ResponseContextBase, so it reports nothing more than the outcome.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Makes the given aquarium the active one.
	/// </summary>
	public class SwitchingAquariumService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/aquariumswitch"; } }

		public WaitForResponse<SwitchingAquariumService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<SwitchingAquariumService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int aquarium_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static SwitchingAquariumService Spawn()
		{
			return ProtocolServicePool.Spawn<SwitchingAquariumService>();
		}
	}
}
