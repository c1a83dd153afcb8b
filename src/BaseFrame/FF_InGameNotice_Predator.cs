namespace BaseFrame
{
	/// <summary>
	/// The predator notice. It shows while the predator's bite plays in slow motion and, a moment
	/// later in real time, hides, makes the predator the hooked fish and restarts the fight.
	/// </summary>
	public class FF_InGameNotice_Predator : FF_InGameNotice_Strike
	{
		protected override void OnHidden()
		{
			inGame.ApplyPredatorFishData();
			base.OnHidden();
		}
	}
}
