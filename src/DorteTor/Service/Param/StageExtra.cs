namespace DorteTor.Service.Param
{
	/// <summary>
	/// The retries left and the predator rates of a stage.
	/// </summary>
	[System.Serializable]
	public class StageExtra
	{
		public int stage_idx;
		public int retry_count;
		public PredatorRateInfo predator_rate;
	}
}
