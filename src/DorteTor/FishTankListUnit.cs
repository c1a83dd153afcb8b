/*
 * Draws one entry of the tank list and turns its buttons into UniRx MessageBroker messages for
 * whoever listens. Init stores the tank info and list position, then calls SetInfo. SetInfo reads
 * the table record and FishTankViewModel to set the selection mark, represent marks, growth icon,
 * slot button, buff text and either the fish count or the price. Buy and Enter messages carry the
 * list position, while AddSlot and Represent carry the FishTankInfo itself. Only the represent
 * button calls a service directly, and it publishes its message after the server confirms.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;

namespace DorteTor {
	public class FishTankListUnit : MonoBehaviour {

		/// <summary>
		/// This is the owning list controller; SetInfo reads its selected tank index and writes
		/// this row's position back to it.
		/// </summary>
		[SerializeField]
		FishTank_FishTankListViewController ui;
		[SerializeField]
		AtlasImage iconFishTank;
		[SerializeField]
		Text textFishTankName;
		[SerializeField]
		GameObject fishCountInfo;
		[SerializeField]
		Text textFishCount;
		[SerializeField]
		AtlasImage iconBuyItem;
		[SerializeField]
		Text textBuyCost;
		[SerializeField]
		Image iconMaxFishGrowth;
		[SerializeField]
		GameObject selectMark;
		[SerializeField]
		Image[] representMark;
		[SerializeField]
		private Button _representButton = null;
		[SerializeField]
		private Button _addSlotButton = null;
		[SerializeField]
		private Button _enterButton = null;
		[SerializeField]
		private Button _buyButton = null;

		[SerializeField] GameObject fishTankBuffInfo = null;
		[SerializeField] Text textFishTankBuff = null;


		/// <summary>
		/// Set only through SetActiveSelectMark together with the mark; Enter is ignored while it
		/// is true.
		/// </summary>
		public bool IsSelected { get; set; }

		FishTankInfo _fishTankInfo;
		tb_FishTank _fishtankRecord;
		int _index;
		float flowTime = 0;


		public struct AddSlotMessage {
			public FishTankInfo Info;
		}

		public struct BuyMessage {
			public int Index;
		}

		public struct EnterMessage {
			public int Index;
		}

		public struct RepresentMessage {
			public FishTankInfo Info;
		}


		void Start() {
			_representButton.onClick.AddListener(OnBtnRepresent);
			_addSlotButton.onClick.AddListener(OnBtnAddSlot);
			_enterButton.onClick.AddListener(OnBtnEnter);
			_buyButton.onClick.AddListener(OnBtnBuy);
		}

		public void Init(FishTankInfo fishTankInfo, int index) {
			_fishTankInfo = fishTankInfo;
			_index = index;
			SetInfo();
		}

		public void SetInfo() {
			var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

			_fishtankRecord = TableData.Instance.GetFishTank(_fishTankInfo.index);
			// Compares against the table record's Index; on a match, the controller learns which
			// list position holds the selected tank.
			if(ui.selectFishTankIndex == _fishtankRecord.Index) {
				ui.selectFishTankListIndex = _index;
				SetActiveSelectMark(true);
			}
			else {
				SetActiveSelectMark(false);
			}

			iconFishTank.spriteName = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetAtlasSpriteName(BF_Enum.eIconType.FishTankList, _fishtankRecord.Index);
			textFishTankName.text = _fishtankRecord.GetName();
			// Both marks are hidden for unowned tanks; an owned tank shows mark 1 when it is the
			// represent tank and mark 0 otherwise.
			representMark[0].gameObject.SetActive(false);
			representMark[1].gameObject.SetActive(false);
			if(_fishTankInfo.isOpen) {
				representMark[0].gameObject.SetActive(!_fishTankInfo.isRepresent);
				representMark[1].gameObject.SetActive(_fishTankInfo.isRepresent);
			}

			bool isGrow = fishTankViewModel.IsExistMaxGrowthFishForFishTank(_fishTankInfo.index);
			iconMaxFishGrowth.gameObject.SetActive(isGrow);
			bool isMaxCount = fishTankViewModel.IsMaxFishTankSlotCount(_fishTankInfo);
			_addSlotButton.gameObject.SetActive(_fishTankInfo.isOpen && !isMaxCount);

			// buff
			bool isActiveFishTankBuff = true;
			fishTankBuffInfo.SetActive(isActiveFishTankBuff);

			// Buff text appears only for unowned tanks that have a buff; the localization key is
			// built from the enum's integer value.
			if(_fishtankRecord.FishtankBuffType != eFishtankBuffType.NONE && !_fishTankInfo.isOpen) {
				textFishTankBuff.enabled = true;
				string str = string.Format( "FishTank_Buff_{0}", (int)_fishtankRecord.FishtankBuffType);
				string buff = BF_Singleton<BF_Localization>.Instance.GetText(str, eTextCategory.FishTank);		// 버프에 따른 텍스트 불러오기

				textFishTankBuff.text = string.Format(buff, _fishtankRecord.FishtankBuffValue);   // 버프 값 넣어주고, 출력해주자
			}
			else {
				textFishTankBuff.enabled = false;
			}
			// buff

			bool isOpen = _fishTankInfo.isOpen;
			// Owned tanks show Enter and the fish count; unowned tanks show Buy and the price.
			_buyButton.gameObject.SetActive(!isOpen);
			_enterButton.gameObject.SetActive(isOpen);
			fishCountInfo.SetActive(isOpen);
			if(isOpen) {
				var currentFishCount = fishTankViewModel.GetFishCountForFishTank(_fishTankInfo.index);
				var maxCount = fishTankViewModel.GetFishTankSlotCount(_fishTankInfo);
				textFishCount.text = string.Format("{0}/{1}", currentFishCount, maxCount);
			}
			else {
				iconBuyItem.spriteName = ResourceHelper.ItemSpriteName(_fishtankRecord.BuyItemIndex);
				var cost = _fishtankRecord.BuyCost;
				// The cost starts red and turns white only when the player holds at least that
				// amount; the Buy button stays clickable either way.
				textBuyCost.color = Color.red;
				textBuyCost.text = cost.ToString();
				var currentRuby = GameIoc.PlayerViewModel.GetConsumeItemCount(_fishtankRecord.BuyItemIndex);
				if(cost <= currentRuby) {
					textBuyCost.color = Color.white;
				}
			}
		}

		public void SetActiveSelectMark(bool _isActive) {
			IsSelected = _isActive;
			selectMark.SetActive(_isActive);
		}

		void OnBtnBuy() {
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			MessageBroker.Default.Publish(new BuyMessage() { Index = _index });
		}

		void OnBtnEnter() {
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			// Entering the tank that is already selected does nothing beyond the click sound.
			if(IsSelected) {
				return;
			}

			MessageBroker.Default.Publish(new EnterMessage() { Index = _index });

		}

		void OnBtnRepresent() {
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
			// For the tank that is already the represent tank, the click only plays the sound.
			// Otherwise the switch request is sent, and RepresentMessage goes out only on success,
			// so listeners update after the server has agreed.
			if(!_fishTankInfo.isRepresent) {
				var service = SwitchingAquariumService.Spawn();
				service.Context.aquarium_idx = _fishTankInfo.index;
				service.Request(true)
					   .OnSuccess(_ => {
						   MessageBroker.Default.Publish(new RepresentMessage() { Info = _fishTankInfo });
					   });
			}
			
		}

		void OnBtnAddSlot() {
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
			MessageBroker.Default.Publish(new AddSlotMessage() { Info = _fishTankInfo });
		}
	}
}
