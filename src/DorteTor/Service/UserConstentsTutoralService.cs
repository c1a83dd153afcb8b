/*
 * Sends a contents_type to /contentstutorial through NetworkService after Spawn takes an instance
 * from ProtocolServicePool. The caller sets the type on Context before Request. The response
 * carries one contentstutorial value of type ContentsTutorialType.
 */
namespace DorteTor.Service
{
	/// <summary>
	/// Marks a contents tutorial as seen.
	/// </summary>
	public class UserConstentsTutoralService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/contentstutorial"; } }

		public WaitForResponse<UserConstentsTutoralService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<UserConstentsTutoralService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int contents_type;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.ContentsTutorialType contentstutorial;
		}

		public static UserConstentsTutoralService Spawn()
		{
			return ProtocolServicePool.Spawn<UserConstentsTutoralService>();
		}
	}
}
