/*
 * Claims a mission reward: the caller sets Context.mission_idx and calls Request. The reply
 * returns a Player, the mission, a next mission, and rewards as currencies, experience, gifts,
 * items, partner inventory and supply boxes.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Receives a mission's reward.
	/// </summary>
	public class MissionRewardService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/missionreward"; } }

		public WaitForResponse<MissionRewardService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<MissionRewardService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			public int mission_idx;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.Mission mission;
			/// <summary>
			/// Kept apart from mission, so the reply can carry the claimed mission and a following
			/// one.
			/// </summary>
			public Param.Mission next_mission;
			public Param.Currency reward_currencies;
			/// <summary>
			/// Experience is one int, and currencies come as one Currency.
			/// </summary>
			public int reward_exp;
			public List<Param.Gift> reward_gifts;
			public List<Param.Item> reward_items;
			public List<Param.PartnerInven> reward_partner_invens;
			public List<Param.SupplyBox> reward_supply_boxes;
		}

		public static MissionRewardService Spawn()
		{
			return ProtocolServicePool.Spawn<MissionRewardService>();
		}
	}
}
