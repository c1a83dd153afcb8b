/*
 * Unlocks a buff at /partnerskillbuffunlock for the skill given by partner_idx, skill_type and
 * skill_id, with buff_skill_id choosing the buff. The reply returns the Player and the partner's
 * PartnerStatus.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Unlocks a buff of a partner's active or auto skill.
	/// </summary>
	public class PartnerSkillBuffUnlockService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerskillbuffunlock"; } }

		public WaitForResponse<PartnerSkillBuffUnlockService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerSkillBuffUnlockService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int partner_idx;
			/// <summary>
			/// A plain int; the class summary names two kinds, active and auto, but no enum here
			/// fixes their values.
			/// </summary>
			public int skill_type;
			public int skill_id;
			public int buff_skill_id;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.PartnerStatus partner_status;
		}

		public static PartnerSkillBuffUnlockService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerSkillBuffUnlockService>();
		}
	}
}
