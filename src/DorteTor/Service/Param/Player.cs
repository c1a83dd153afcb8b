/*
 * The player's state, returned by several services: levels, currencies, hooks and bag.
 */
namespace DorteTor.Service.Param
{
	/// <summary>
	/// The player's state.
	/// </summary>
	[System.Serializable]
	public class Player
	{
		public string nickname;
		public bool name_check;
		public int level;
		public int exp;
		public int tier;
		public int grade;
		public int grade_exp;
		public int coin;
		public int coral;
		public int pearl;
		public int hook;
		public int hook_charge_remain;
		public int hook_max;
		/// <summary>
		/// Count and size are separate ints; ExtendBagService returns a Player that holds both.
		/// </summary>
		public int bag_count;
		public int bag_size;
	}
}
