/*
 * Requests /stageselect with an empty Context. Spawn takes an instance from ProtocolServicePool,
 * and Request hands it to NetworkService, with the indicator flag defaulting to true. The response
 * carries only the stage_extras list.
 */
using System.Collections.Generic;

namespace DorteTor.Service
{
	/// <summary>
	/// Opens the stage selection; answers the per-stage retries and predator rates.
	/// </summary>
	public class StageSelectService : ProtocolServiceBase
	{
		public RequestContext Context = new RequestContext();

		public string Url { get { return "/stageselect"; } }

		public WaitForResponse<StageSelectService, ResponseContext> Request(bool _showIndicator = true)
		{
			return NetworkService.Request<StageSelectService, ResponseContext>(this, Context, _showIndicator);
		}

		[System.Serializable]
		public class RequestContext : RequestContextBase
		{
		}

		[System.Serializable]
		public class ResponseContext : ResponseContextBase
		{
			public List<Param.StageExtra> stage_extras;
		}

		public static StageSelectService Spawn()
		{
			return ProtocolServicePool.Spawn<StageSelectService>();
		}
	}
}
