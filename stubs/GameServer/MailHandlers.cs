// Stand-in for the game server: the mailbox; each mail is received once.
using System.Collections.Generic;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace GameServer
{
	public static class MailHandlers
	{
		public static void Register()
		{
			Program.Route<GiftListService, GiftListService.RequestContext>(req => new GiftListService.ResponseContext { gifts = PlayerState.gifts });
			Program.Route<GiftReceiveService, GiftReceiveService.RequestContext>(Receive);
			Program.Route<GiftReceiveAllHooksService, GiftReceiveAllHooksService.RequestContext>(req =>
			{
				Reward reward = ReceiveAll(x => x.item_idx == PlayerState.HOOK);
				return new GiftReceiveAllHooksService.ResponseContext { player = PlayerState.player, gifts = PlayerState.gifts, recv_currencies = reward.currencies, recv_exp = reward.exp, recv_items = reward.items, recv_partner_invens = reward.partnerInvens };
			});
			Program.Route<GiftReceiveAllItemsService, GiftReceiveAllItemsService.RequestContext>(req =>
			{
				Reward reward = ReceiveAll(x => x.item_idx != PlayerState.HOOK);
				return new GiftReceiveAllItemsService.ResponseContext { player = PlayerState.player, gifts = PlayerState.gifts, recv_currencies = reward.currencies, recv_exp = reward.exp, recv_items = reward.items, recv_partner_invens = reward.partnerInvens, recv_supply_box = reward.supplyBoxes };
			});
		}

		private static bool Fits(Gift _gift)
		{
			return !PlayerState.IsUidItem(_gift.item_type) || PlayerState.items.Count + _gift.item_count <= PlayerState.player.bag_size;
		}

		private static ResponseContextBase Receive(GiftReceiveService.RequestContext req)
		{
			Gift gift = PlayerState.gifts.Find(x => x.idx == req.gift_idx);
			if (gift == null)
				return Program.Refuse<GiftReceiveService.ResponseContext>(Codes.AlreadyReceived);
			if (!Fits(gift))
				return Program.Refuse<GiftReceiveService.ResponseContext>(Codes.BagFull);
			PlayerState.gifts.Remove(gift);
			Reward reward = new Reward();
			PlayerState.Give(gift.item_idx, gift.item_count, reward);
			return new GiftReceiveService.ResponseContext { player = PlayerState.player, gifts = PlayerState.gifts, recv_items = reward.items, recv_partner_invens = reward.partnerInvens, recv_supply_box = reward.supplyBoxes };
		}

		// The mails that match and fit in the bag; the others stay.
		private static Reward ReceiveAll(System.Predicate<Gift> _match)
		{
			Reward reward = new Reward();
			foreach (Gift gift in PlayerState.gifts.FindAll(_match))
			{
				if (!Fits(gift))
					continue;
				PlayerState.gifts.Remove(gift);
				PlayerState.Give(gift.item_idx, gift.item_count, reward);
			}
			return reward;
		}
	}
}
