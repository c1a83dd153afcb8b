/*
 * Client call for the account-withdrawal endpoint, sent with an empty request body. Spawn takes an
 * instance from the pool and Request sends it through NetworkService; the response gives the
 * user's nickname and the date string from which reconnecting is allowed.
 */
namespace DorteTor.Service
{
	public class WithdrawAccountService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public WithdrawAccountService()
		{
		}

		public string Url { get { return "/user/at/wd"; } }

		public WaitForResponse<WithdrawAccountService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<WithdrawAccountService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public string nickname;				//*해당 유저의 닉네임
			public string allow_date;				//*재접속 가능일자(GMT+0900)
        }
        
		public static WithdrawAccountService Spawn()
		{
			return ProtocolServicePool.Spawn<WithdrawAccountService>();
		}
	}
}
