using System.Collections.Generic;

namespace DorteTor.Service.Param
{
	/// <summary>
	/// The predator rate of each radar type.
	/// </summary>
	[System.Serializable]
	public class PredatorRateInfo
	{
		public List<int> rates;
	}
}
