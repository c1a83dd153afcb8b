using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Fields every reply carries: the result code (1000 on success) and the missions the request
	/// advanced.
	/// </summary>
	[System.Serializable]
	public class ResponseContextBase
	{
		public int code;
		public List<Param.Mission> perform_missions;
	}
}
