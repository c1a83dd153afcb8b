using DorteTor;
using DorteTor.Service;
using UniRx;

namespace BaseFrame
{
	/// <summary>
	/// A test popup of the device build: it asks the server for a bite on the stage being played
	/// at once and hands the answer to the in-game screen (BiteCheatMessage), which then skips its
	/// own bite request.
	/// </summary>
	public class Popup_DeviceBiteCheat : PopupViewController
	{
		public class BiteCheatMessage
		{
			public BitingFishService.ResponseContext ResponseContext;
		}

		public void OnBtnBite()
		{
			var service = BitingFishService.Spawn();
			service.Context.ig_type = (int)BF_Singleton<BF_DataManager>.Instance.inGameType;
			service.Context.stage_idx = BF_Singleton<BF_DataManager>.Instance.playerData.GetTbStage().Index;
			service.Request(true).OnSuccess(res =>
			{
				MessageBroker.Default.Publish(new BiteCheatMessage { ResponseContext = res });
				FlowNavigationHelper.Pop(this);
			});
		}

		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}
	}
}
