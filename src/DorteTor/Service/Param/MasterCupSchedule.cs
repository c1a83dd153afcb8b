namespace DorteTor.Service.Param
{
	/// <summary>
	/// A scheduled round of a master cup.
	/// </summary>
	[System.Serializable]
	public class MasterCupSchedule
	{
		public int mts_idx;
		public int mts_seq;
		public int mastercup_id;
		public int status;
		public string begin_date;
		public string end_date;
		public MasterCup master_cup;
	}
}
