// Stand-in for the game server: what one request gave the player, in the lists the replies carry.
using System.Collections.Generic;
using DorteTor.Service.Param;

namespace GameServer
{
	public class Reward
	{
		public Currency currencies = new Currency();
		public int exp;
		public List<Item> items = new List<Item>();
		public List<PartnerInven> partnerInvens = new List<PartnerInven>();
		public List<SupplyBox> supplyBoxes = new List<SupplyBox>();
	}
}
