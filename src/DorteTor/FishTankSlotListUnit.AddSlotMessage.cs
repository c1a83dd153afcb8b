namespace DorteTor
{
	public partial class FishTankSlotListUnit
	{
		/// <summary>Published when the add-slot unit is touched.</summary>
		public struct AddSlotMessage
		{
		}
	}
}
