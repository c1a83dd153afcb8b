/*
 * Loads the lobby in one call with an empty RequestContext. The reply carries the Player, items,
 * kept fishes, aquariums, missions, tutorial states, fish world record data, active daily supply
 * products and the server time.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// The player's whole state for the lobby.
	/// </summary>
	public class LobbyService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/lobby"; } }

		public WaitForResponse<LobbyService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<LobbyService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public Param.Player player;
			public List<Param.Item> items;
			public List<Param.Fish> fishes;
			public List<Param.Aquarium> aquariums;
			public List<Param.Mission> missions;
			public Param.Tutorial tutorial;
			/// <summary>
			/// A list, while tutorial above is a single object.
			/// </summary>
			public List<Param.ContentsTutorialType> contentstutorial;
			public List<Param.FishWRPInfo> fish_wr_infos;
			public List<Param.DSProductInfo> active_ds_prdcts;
			/// <summary>
			/// Sent as a string and left unparsed by this class.
			/// </summary>
			public string server_time;
		}

		public static LobbyService Spawn()
		{
			return ProtocolServicePool.Spawn<LobbyService>();
		}
	}
}
