/*
 * Reports a landed fish: the caller sets fgt_dur and fish_deal on Context and calls Request. The
 * ResponseContext returns player state, dropped currencies and items, record and ranking data,
 * partner progress and a sudden mission.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Reports a landed fish and answers its rewards.
	/// </summary>
	public class FishingSuccService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/fishingsucc"; } }

		public WaitForResponse<FishingSuccService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<FishingSuccService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// Both request values are plain ints, sent as the caller sets them.
			/// </summary>
			public int fgt_dur;
			public int fish_deal;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.AfterLandingInfo after_landing;
			/// <summary>
			/// A single Currency holding all four amounts, while the other drops come as lists.
			/// </summary>
			public Param.Currency drop_currencies;
			public List<Param.Gift> drop_gifts;
			public List<Param.Item> drop_items;
			public List<Param.PartnerInven> drop_partner_invens;
			public List<Param.SupplyBox> drop_supply_boxes;
			public Param.FishRecord world_record;
			public Param.FishRecord friend_record;
			public Param.Ranking mc_ranking_wr;
			public List<Param.Ranking> mc_rankings;
			public int partner_exp;
			public Param.PartnerStatus partner_status;
			public bool player_biting_is_best;
			public bool player_biting_is_new;
			public float player_max_length;
			public Param.PredatorRateInfo predator_rate;
			public Param.Mission sudden_mission;
			/// <summary>
			/// Carried apart from sudden_mission, so the mission object and this flag arrive as two
			/// separate fields.
			/// </summary>
			public bool sudden_mission_active;
		}

		public static FishingSuccService Spawn()
		{
			return ProtocolServicePool.Spawn<FishingSuccService>();
		}
	}
}
