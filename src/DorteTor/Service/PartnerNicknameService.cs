namespace DorteTor.Service
{
	/// <summary>
	/// Names a partner. The first name is free; a new one costs the coral of tb_Definedvalue row 1.
	/// </summary>
	public class PartnerNicknameService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnernickname"; } }

		public WaitForResponse<PartnerNicknameService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerNicknameService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			public string nickname;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerStatus partner_status;
		}

		public static PartnerNicknameService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerNicknameService>();
		}
	}
}
