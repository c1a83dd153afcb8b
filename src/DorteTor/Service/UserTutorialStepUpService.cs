/*
 * Client call for the tutorial step-up endpoint: a pooled instance from Spawn gets its step index
 * in Context, and Request sends it through NetworkService, returning a WaitForResponse for
 * chaining callbacks. The response carries the updated player and tutorial state plus the
 * currency, experience, items, partners and gifts granted for the step.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	public class UserTutorialStepUpService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public UserTutorialStepUpService()
		{
		}

		public string Url { get { return "/tutorialstepup"; } }

		public WaitForResponse<UserTutorialStepUpService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<UserTutorialStepUpService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int step_idx;			//*튜토리얼 단계
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Currency reward_currencies;		//*튜토리얼 단계 완료 시 지급한 아이템 개수
			public int reward_exp;
			public List<Param.Item> reward_items;
			public List<Param.PartnerInven> reward_partner_invens;
			public List<Param.Gift> reward_gifts;			//*튜토리얼 단계 완료 시 지급한 선물 정보 목록
			public Param.Tutorial tutorial;				//*진행된 튜토리얼 정보
        }
        
		public static UserTutorialStepUpService Spawn()
		{
			return ProtocolServicePool.Spawn<UserTutorialStepUpService>();
		}
	}
}
