using System;
using BaseFrame;

namespace DorteTor.Service.Param
{
	/// <summary>
	/// A partner's fishing in progress and what it gives when it ends.
	/// </summary>
	[System.Serializable]
	public class PartnerBitingInfo
	{
		public int idx;
		public int partner_idx;
		public int stage_idx;
		public int fish_index;
		public float fish_length;
		public int fish_rarity;
		public int exp;
		public int coin;
		public int plus_exp;
		public int plus_coin;
		public int cost_data;
		public bool timepassing;
		public string end_time;

		public DateTime GetEndTime()
		{
			return BF_Util.GetDateTimeCheck(end_time);
		}
	}
}
