using System.Collections.Generic;

namespace DorteTor.Service.Param
{
	/// <summary>
	/// A partner of the player and its growth.
	/// </summary>
	[System.Serializable]
	public class PartnerStatus
	{
		public int partner_idx;
		public string nickname;
		public bool name_check;
		public int level;
		public int exp;
		public bool selected;
		public int active_skill_idx;
		public List<int> active_buffs;
		public int auto_skill_idx;
		public List<int> auto_buffs;
	}
}
