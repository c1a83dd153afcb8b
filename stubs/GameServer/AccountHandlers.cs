// Stand-in for the game server: status, client init, sign-in, account and tutorial services.
using System;
using System.Collections.Generic;
using BaseFrame;
using DorteTor.Service;
using Newtonsoft.Json.Linq;
using DorteTor.Service.Param;

namespace GameServer
{
	public static class AccountHandlers
	{
		private const int WITHDRAW_DAYS = 7;
		private const int AD_REWARD_CORAL = 5;

		public static void Register()
		{
			Program.Route<ServiceStatusService, ServiceStatusService.RequestContext>(req =>
				new ServiceStatusService.ResponseContext { status = 0, gs_host = Program.ServerUri.Host, gs_port = Program.ServerUri.Port }, false);
			Program.Route<ClientInitService, ClientInitService.RequestContext>(req =>
				new ClientInitService.ResponseContext { gd_cdn_url = Program.ServerUri.GetLeftPart(UriPartial.Authority), gd_ver_code = req.ver_code, gd_ver_name = req.ver_name }, false);
			Program.Route<GameRunService, GameRunService.RequestContext>(GameRun, false);
			Program.Route<CheatGameRunService, CheatGameRunService.RequestContext>(CheatGameRun, false);
			Program.Route<NewAccountService, NewAccountService.RequestContext>(NewAccount, false);
			Program.Route<LinkPlatformService, LinkPlatformService.RequestContext>(LinkPlatform);
			Program.Route<WithdrawAccountService, WithdrawAccountService.RequestContext>(Withdraw);
			Program.Route<UserTutorialStepUpService, UserTutorialStepUpService.RequestContext>(TutorialStepUp);
			Program.Route<UserConstentsTutoralService, UserConstentsTutoralService.RequestContext>(ContentsTutorial);
			Program.Route<AttendanceInfoService, AttendanceInfoService.RequestContext>(Attendance);
			Program.Route<UserAdvertiseRewardService, UserAdvertiseRewardService.RequestContext>(AdvertiseReward);
		}

		private static ResponseContextBase GameRun(GameRunService.RequestContext req)
		{
			if (DateTime.Now < PlayerState.withdrawnUntil)
				return new GameRunService.ResponseContext { code = Codes.Withdrawn, nickname = PlayerState.player.nickname };
			if (!PlayerState.hasAccount)
				return Program.Refuse<GameRunService.ResponseContext>(Codes.NoAccount);
			return new GameRunService.ResponseContext { nickname = PlayerState.player.nickname };
		}

		private static ResponseContextBase CheatGameRun(CheatGameRunService.RequestContext req)
		{
			if (!PlayerState.hasAccount || !string.IsNullOrEmpty(req.nickname))
				PlayerState.NewAccount(string.IsNullOrEmpty(req.nickname) ? "guest" : req.nickname, null);
			return new CheatGameRunService.ResponseContext();
		}

		private static ResponseContextBase NewAccount(NewAccountService.RequestContext req)
		{
			if (DateTime.Now < PlayerState.withdrawnUntil)
				return Program.Refuse<NewAccountService.ResponseContext>(Codes.Withdrawn);
			if (string.IsNullOrEmpty(req.nickname) || req.nickname.Length < BF_Define.PLAYER_NAME_MIN_CHAR || req.nickname.Length > BF_Define.PLAYER_NAME_MAX_CHAR)
				return Program.Refuse<NewAccountService.ResponseContext>(Codes.WrongNickname);
			PlayerState.NewAccount(req.nickname, req.platform == "guest" ? null : req.platform_id);
			return new NewAccountService.ResponseContext();
		}

		/// <summary>
		/// Links the sign-in platform to a guest account; an account linked already answers 1133
		/// with its level and nickname.
		/// </summary>
		private static ResponseContextBase LinkPlatform(LinkPlatformService.RequestContext req)
		{
			if (!string.IsNullOrEmpty(PlayerState.platformId))
				return new LinkPlatformService.ResponseContext { code = Codes.PlatformLinked, level = PlayerState.player.level, nickname = PlayerState.player.nickname };
			PlayerState.platformId = req.platform_id;
			return new LinkPlatformService.ResponseContext { level = PlayerState.player.level, nickname = PlayerState.player.nickname };
		}

		/// <summary>
		/// The account may sign in again after WITHDRAW_DAYS; until then sign-in answers 1105.
		/// </summary>
		private static ResponseContextBase Withdraw(WithdrawAccountService.RequestContext req)
		{
			PlayerState.withdrawnUntil = DateTime.Now.AddDays(WITHDRAW_DAYS);
			return new WithdrawAccountService.ResponseContext { nickname = PlayerState.player.nickname, allow_date = PlayerState.withdrawnUntil.ToString("yyyy-MM-dd HH:mm:ss") };
		}

		private static ResponseContextBase TutorialStepUp(UserTutorialStepUpService.RequestContext req)
		{
			Reward reward = new Reward();
			List<Gift> gifts = new List<Gift>();
			if (req.step_idx + 1 > PlayerState.tutorialStep)
			{
				PlayerState.tutorialStep = req.step_idx + 1;
				JObject row = GameData.Row("tb_TutorialReward", req.step_idx);
				int[] indexes = row == null ? new int[0] : GameData.Ints(row, "RewardIndex"), counts = row == null ? new int[0] : GameData.Ints(row, "RewardCount");
				for (int i = 0; i < indexes.Length && i < counts.Length; ++i)
				{
					Gift gift = PlayerState.GiveOrMail(indexes[i], counts[i], reward);
					if (gift != null)
						gifts.Add(gift);
				}
			}
			return new UserTutorialStepUpService.ResponseContext
			{
				player = PlayerState.player,
				reward_currencies = reward.currencies,
				reward_items = reward.items,
				reward_partner_invens = reward.partnerInvens,
				reward_gifts = gifts,
				tutorial = new Tutorial { current_step = PlayerState.tutorialStep },
			};
		}

		private static ResponseContextBase ContentsTutorial(UserConstentsTutoralService.RequestContext req)
		{
			ContentsTutorialType done = PlayerState.contentsTutorials.Find(x => x.contents_type == req.contents_type);
			if (done == null)
			{
				done = new ContentsTutorialType { contents_type = req.contents_type };
				PlayerState.contentsTutorials.Add(done);
			}
			done.contents_state = 1;
			return new UserConstentsTutoralService.ResponseContext { contentstutorial = done };
		}

		/// <summary>
		/// is_attended: today's attendance was already taken (the first check of the process takes it).
		/// </summary>
		private static ResponseContextBase Attendance(AttendanceInfoService.RequestContext req)
		{
			bool already = PlayerState.attended;
			PlayerState.attended = true;
			return new AttendanceInfoService.ResponseContext { is_attended = already };
		}

		private static ResponseContextBase AdvertiseReward(UserAdvertiseRewardService.RequestContext req)
		{
			Reward reward = new Reward();
			if (req.advertising)
				PlayerState.Give(PlayerState.CORAL, AD_REWARD_CORAL, reward);
			return new UserAdvertiseRewardService.ResponseContext { player = PlayerState.player, drop_currencies = reward.currencies };
		}
	}
}
