// Stand-in for the game server: the lobby's full state and the stage list's extras.
using System.Collections.Generic;
using System.Linq;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class LobbyHandlers
	{
		public static void Register()
		{
			Program.Route<LobbyService, LobbyService.RequestContext>(Lobby);
			Program.Route<StageSelectService, StageSelectService.RequestContext>(req =>
			{
				List<StageExtra> extras = new List<StageExtra>();
				foreach (JObject stage in GameData.Table("tb_Stage"))
				{
					int index = (int)stage["Index"];
					extras.Add(new StageExtra { stage_idx = index, retry_count = FishingHandlers.RetryCount(index), predator_rate = FishingHandlers.PredatorRates(index) });
				}
				return new StageSelectService.ResponseContext { stage_extras = extras };
			});
		}

		private static ResponseContextBase Lobby(LobbyService.RequestContext req)
		{
			return new LobbyService.ResponseContext
			{
				player = PlayerState.player,
				items = PlayerState.items,
				fishes = PlayerState.fishes,
				aquariums = PlayerState.aquariums,
				missions = PlayerState.missions,
				tutorial = new Tutorial { current_step = PlayerState.tutorialStep },
				contentstutorial = PlayerState.contentsTutorials,
				fish_wr_infos = PlayerState.maxLengths.Keys.Select(x => new FishWRPInfo { fish_idx = x, player_max_length = PlayerState.maxLengths[x], world_record = FishingHandlers.Record(x) }).ToList(),
				active_ds_prdcts = ShopHandlers.DailySupplies(),
				server_time = PlayerState.Now(),
			};
		}
	}
}
