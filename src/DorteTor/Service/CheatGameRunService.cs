namespace DorteTor.Service
{
	/// <summary>
	/// Signs in to the game server as the account of the given nickname (test servers).
	/// </summary>
	public class CheatGameRunService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/cheatgamerun"; } }

		public WaitForResponse<CheatGameRunService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<CheatGameRunService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public string device;
			public string lang;
			public string nickname;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
		}

		public static CheatGameRunService Spawn()
		{
			return ProtocolServicePool.Spawn<CheatGameRunService>();
		}
	}
}
