/*
 * Claims a fishbowl's reward by fishbowl_id at /partnerfishbowlreward. The reply returns the
 * Player, the UserFishbowl after the claim, and the drops split by kind into currencies, gifts,
 * items and partner inventory entries.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Takes the rewards of a full fishbowl.
	/// </summary>
	public class PartnerFishBowlRewardService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/partnerfishbowlreward"; } }

		public WaitForResponse<PartnerFishBowlRewardService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<PartnerFishBowlRewardService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
			/// <summary>
			/// The request identifies the bowl and nothing else.
			/// </summary>
			public int fishbowl_id;
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public Param.UserFishbowl user_fishbowl;
			/// <summary>
			/// A single Currency object rather than a list, unlike the other three drop fields.
			/// </summary>
			public Param.Currency drop_currencies;
			public List<Param.Gift> drop_gifts;
			public List<Param.Item> drop_items;
			public List<Param.PartnerInven> drop_partner_invens;
		}

		public static PartnerFishBowlRewardService Spawn()
		{
			return ProtocolServicePool.Spawn<PartnerFishBowlRewardService>();
		}
	}
}
