/*
 * Locks or unlocks a kept fish: the caller sets Context.user_fish_idx and calls Request, then
 * receives a Param.Fish that has an is_lock field.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Locks or unlocks a fish of the fish tank.
	/// </summary>
	public class LockFishTankService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		/// <summary>
		/// This path is named differently from the class, which matters when searching for the
		/// route.
		/// </summary>
		public string Url { get { return "/fishlock"; } }

		public WaitForResponse<LockFishTankService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<LockFishTankService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int user_fish_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Fish fish;
		}

		public static LockFishTankService Spawn()
		{
			return ProtocolServicePool.Spawn<LockFishTankService>();
		}
	}
}
