// Stand-in for the game server: missions (each stage offers its next stage mission, which runs once
// accepted; daily and achievement ones run from the start; a landing on a sudden mission's stage starts it
// once); each landing counts one for the running missions it concerns.
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class MissionHandlers
	{
		public const int TYPE_STORY = 0, TYPE_DAILY = 1, TYPE_NORMAL = 2, TYPE_SUDDEN = 3;
		public const int STATE_OFFERED = 0, STATE_PROGRESS = 1, STATE_REWARD = 2, STATE_COMPLETE = 3;

		public static void Register()
		{
			Program.Route<MissionInfoListService, MissionInfoListService.RequestContext>(req =>
				new MissionInfoListService.ResponseContext { missions = PlayerState.missions.FindAll(x => req.mission_type < 0 || x.type == req.mission_type) });
			Program.Route<MissionInfoService, MissionInfoService.RequestContext>(req =>
			{
				Mission mission = PlayerState.missions.Find(x => x.mission_idx == req.mission_idx);
				if (mission == null)
					return Program.Refuse<MissionInfoService.ResponseContext>(Codes.NotFound);
				return new MissionInfoService.ResponseContext { mission = mission };
			});
			Program.Route<MissionAcceptService, MissionAcceptService.RequestContext>(Accept);
			Program.Route<MissionGiveupService, MissionGiveupService.RequestContext>(req =>
			{
				Mission mission = PlayerState.missions.Find(x => x.mission_idx == req.mission_idx && x.state == STATE_PROGRESS);
				if (mission == null)
					return Program.Refuse<MissionGiveupService.ResponseContext>(Codes.NotFound);
				mission.state = STATE_OFFERED;
				mission.count = 0;
				return new MissionGiveupService.ResponseContext { mission = mission };
			});
			Program.Route<MissionRewardService, MissionRewardService.RequestContext>(ReceiveReward);
		}

		private static JObject Row(int _type, int _missionIdx)
		{
			switch (_type)
			{
				case TYPE_STORY: return GameData.Row("tb_MissionStage", _missionIdx);
				case TYPE_DAILY: return GameData.Row("tb_MissionDaily", _missionIdx);
				case TYPE_NORMAL: return GameData.Row("tb_MissionAchieve", _missionIdx);
				case TYPE_SUDDEN: return GameData.Row("tb_MissionSudden", _missionIdx);
			}
			return null;
		}

		/// <summary>
		/// A stage mission of tb_MissionStage starts; one stage runs one mission at a time.
		/// </summary>
		private static ResponseContextBase Accept(MissionAcceptService.RequestContext req)
		{
			JObject row = GameData.Row("tb_MissionStage", req.mission_idx);
			if (row == null)
				return Program.Refuse<MissionAcceptService.ResponseContext>(Codes.NotFound);
			int stage = (int)row["StageIndex"];
			if (PlayerState.missions.Exists(x => x.type == TYPE_STORY && x.state == STATE_PROGRESS && (int)Row(TYPE_STORY, x.mission_idx)["StageIndex"] == stage))
				return Program.Refuse<MissionAcceptService.ResponseContext>(Codes.NotAllowed);
			Mission mission = PlayerState.missions.Find(x => x.mission_idx == req.mission_idx);
			if (mission == null)
				return Program.Refuse<MissionAcceptService.ResponseContext>(Codes.NotFound);
			if (mission.state != STATE_OFFERED)
				return Program.Refuse<MissionAcceptService.ResponseContext>(Codes.AlreadyReceived);
			mission.state = STATE_PROGRESS;
			return new MissionAcceptService.ResponseContext { mission = mission };
		}

		/// <summary>
		/// One landing on the stage: the running missions of the stage, the daily and the
		/// achievement missions count one; a mission that reaches its target awaits its reward.
		/// </summary>
		public static List<Mission> Advance(int _stageIdx)
		{
			List<Mission> performed = new List<Mission>();
			foreach (Mission mission in PlayerState.missions)
			{
				if (mission.state != STATE_PROGRESS)
					continue;
				JObject row = Row(mission.type, mission.mission_idx);
				if (row == null || (row["StageIndex"] != null && (int)row["StageIndex"] != _stageIdx))
					continue;
				mission.count++;
				if (mission.count >= (int)row["TargetCount"])
					mission.state = STATE_REWARD;
				performed.Add(mission);
			}
			return performed;
		}

		/// <summary>
		/// The stage's next mission of tb_MissionStage after _afterIdx (the first with 0), offered
		/// to the player.
		/// </summary>
		public static Mission OfferNext(int _stageIdx, int _afterIdx)
		{
			JObject next = GameData.Table("tb_MissionStage").Find(x => (int)x["StageIndex"] == _stageIdx && (int)x["Index"] > _afterIdx);
			if (next == null)
				return null;
			Mission mission = new Mission { mission_idx = (int)next["Index"], type = TYPE_STORY, state = STATE_OFFERED };
			PlayerState.missions.Add(mission);
			return mission;
		}

		/// <summary>
		/// A landing on the stage of a tb_MissionSudden row the player never had offers that sudden
		/// mission, running.
		/// </summary>
		public static Mission OfferSudden(int _stageIdx)
		{
			JObject row = GameData.Table("tb_MissionSudden").Find(x => (int)x["StageIndex"] == _stageIdx && !PlayerState.missions.Exists(m => m.mission_idx == (int)x["Index"]));
			if (row == null)
				return null;
			Mission mission = new Mission { mission_idx = (int)row["Index"], type = TYPE_SUDDEN, state = STATE_PROGRESS };
			PlayerState.missions.Add(mission);
			return mission;
		}

		/// <summary>
		/// The achievement after a claimed one in its chain (the next row of the same RepeatInfo)
		/// takes its place, keeping the count reached so far.
		/// </summary>
		private static Mission NextAchievement(Mission _claimed, int _repeatInfo)
		{
			JObject next = GameData.Table("tb_MissionAchieve").Find(x => (int)x["RepeatInfo"] == _repeatInfo && (int)x["Index"] > _claimed.mission_idx);
			if (next == null)
				return null;
			Mission mission = new Mission { mission_idx = (int)next["Index"], type = TYPE_NORMAL, count = _claimed.count };
			mission.state = mission.count >= (int)next["TargetCount"] ? STATE_REWARD : STATE_PROGRESS;
			PlayerState.missions.Remove(_claimed);
			PlayerState.missions.Add(mission);
			return mission;
		}

		/// <summary>
		/// The reward of a mission that reached its target, once.
		/// </summary>
		private static ResponseContextBase ReceiveReward(MissionRewardService.RequestContext req)
		{
			Mission mission = PlayerState.missions.Find(x => x.mission_idx == req.mission_idx);
			if (mission == null)
				return Program.Refuse<MissionRewardService.ResponseContext>(Codes.NotFound);
			if (mission.state == STATE_COMPLETE)
				return Program.Refuse<MissionRewardService.ResponseContext>(Codes.AlreadyReceived);
			if (mission.state != STATE_REWARD)
				return Program.Refuse<MissionRewardService.ResponseContext>(Codes.NotAllowed);
			mission.state = STATE_COMPLETE;
			JObject row = Row(mission.type, mission.mission_idx);
			Mission next = mission.type == TYPE_STORY ? OfferNext((int)row["StageIndex"], mission.mission_idx) : null;
			Reward reward = new Reward();
			PlayerState.GiveAll(GameData.Ints(row, "RewardIndex"), GameData.Ints(row, "RewardCount"), reward);
			return new MissionRewardService.ResponseContext
			{
				player = PlayerState.player,
				mission = mission,
				next_mission = mission.type == TYPE_NORMAL ? NextAchievement(mission, (int)row["RepeatInfo"]) : next,
				reward_currencies = reward.currencies,
				reward_exp = reward.exp,
				reward_gifts = new List<Gift>(),
				reward_items = reward.items,
				reward_partner_invens = reward.partnerInvens,
				reward_supply_boxes = reward.supplyBoxes,
			};
		}
	}
}
