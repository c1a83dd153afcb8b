/*
 * Raises a partner skill at /partnerskillenhance from partner_idx, skill_type and skill_idx, and
 * returns the Player and the partner's PartnerStatus. Unlike the buff unlock call, this one names
 * the skill by skill_idx rather than skill_id.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Raises a partner's active or auto skill (skill_type) to the level skill_idx.
	/// </summary>
	public class PartnerSkillEnhanceService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerskillenhance"; } }

		public WaitForResponse<PartnerSkillEnhanceService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerSkillEnhanceService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			public int skill_type;
			/// <summary>
			/// Per the class summary this is the level to reach, not a number of steps.
			/// </summary>
			public int skill_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerStatus partner_status;
		}

		public static PartnerSkillEnhanceService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerSkillEnhanceService>();
		}
	}
}
