/*
 * Displays one slot of a fish tank: its slot type and, for a NORMAL slot, the fish's name, rarity,
 * icon, lock, growth bar and selection highlight. A tap toggles selection and publishes the
 * selected slot index through MessageBroker, unless the fish scroll view or the detail view has
 * reported itself busy through its own message. The selection is also written into
 * HaveFishInfo.isSelectedFishTankSlot, which Init reads for the highlight.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor {
	public partial class FishTankSlotListUnit : MonoBehaviour {
		[SerializeField]
		GameObject[] slotTypeObj;
		[SerializeField]
		AtlasImage iconFish;
		[SerializeField]
		Text textName;
		[SerializeField]
		GameObject[] rarity;
		[SerializeField]
		GameObject iconLock;
		[SerializeField]
		GameObject iconTextMax;
		[SerializeField]
		Image growthBar;
		[SerializeField]
		Image growthBarMax;
		[SerializeField]
		private Button _selectButton = null;
		[SerializeField]
		private Image _highlightImage;
		[SerializeField]
		private Button _addSlotButton = null;

		int _index;
		HaveFishInfo _haveFishInfo;

		public bool IsSelected { get; private set; }
		public int Index { get { return _index; } }
		public float flowTime = 0f;
		public bool enableGrowth = false;
		public bool isMaxGrowth = false;

		/// <summary>
		/// These hold the latest busy states from the scroll and detail views; while either is
		/// true, taps are ignored.
		/// </summary>
		bool _isBusyOfFishScrollView = false;
		bool _isBusyOfHideDetailView = false;

		public struct SelectMessage {
			public int SlotIndex;
		}

		void Start() {

			_selectButton.onClick.AddListener(OnBtnSelect);
			_addSlotButton.onClick.AddListener(OnBtnAddSlot);

			MessageBroker.Default.Receive<FishTank_FishScrollViewController.BusyMessage>()
									.Subscribe(msg => { _isBusyOfFishScrollView = msg.IsBusy; }).AddTo(this);

			MessageBroker.Default.Receive<FishTank_FishDetailViewController.HideBusyMessage>()
								  .Subscribe(msg => { _isBusyOfHideDetailView = msg.IsBusy; }).AddTo(this);
		}

		public void Init(HaveFishInfo haveFishInfo, int slotIndex) {
			_index = slotIndex;
			IsSelected = false;
			_haveFishInfo = haveFishInfo;

			for(int i = 0; i < slotTypeObj.Length; ++i) {
				// Activates only the object whose array position equals the slot type's integer
				// value.
				slotTypeObj[i].SetActive((int)_haveFishInfo.fishTankSlotType == i);
			}

			enableGrowth = false;
			// Only NORMAL fills the fish details and enables growth; other types show just their
			// slot object.
			switch(_haveFishInfo.fishTankSlotType) {
				case eFishTankSlotType.NORMAL: {
					var record = TableData.Instance.GetFish(_haveFishInfo.fishIndex);
					textName.text = record.GetName();
					for(int i = 0; i < rarity.Length; ++i) {
						// A fish with rarity 3 turns on the first three objects and hides the
						// rest.
						rarity[i].SetActive(i < record.Rarity);
					}
					iconFish.spriteName = record.Code;
					SetLockIcon(_haveFishInfo.isLock);
					enableGrowth = true;
					CheckGrowth();
					SetSelectedMark(_haveFishInfo.isSelectedFishTankSlot);
					IsSelected = _haveFishInfo.isSelectedFishTankSlot;
					break;
				}
				
			}
		}

		public void SetSelectedIcon(bool isSelect) {
			SetSelectedMark(isSelect);
			IsSelected = isSelect;
			_haveFishInfo.isSelectedFishTankSlot = isSelect;
		}

		void SetSelectedMark(bool _isSelected) {
			_highlightImage.gameObject.SetActive(_isSelected);
		}

		public void SetLockIcon(bool _isLock) {
			iconLock.SetActive(_isLock);
		}

		public void CheckGrowth() {
			var fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
			isMaxGrowth = fishTankViewModel.IsMaxGrowthFish(_haveFishInfo);
			growthBarMax.gameObject.SetActive(isMaxGrowth);
			iconTextMax.SetActive(isMaxGrowth);
			var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
			growthBar.fillAmount = viewModel.GetFishGrowthRate(_haveFishInfo);
		}

		public void OnBtnSelect() {
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			if(_isBusyOfFishScrollView ||
			   _isBusyOfHideDetailView) {
				return;
			}

			// Deselecting publishes -1 as SlotIndex: tapping slot 3 while it is selected sends -1
			// and clears its highlight.
			var isSelect = !IsSelected;
			int index = isSelect ? _index : -1;
			MessageBroker.Default.Publish(new SelectMessage() { SlotIndex = index });
			SetSelectedIcon(isSelect);
		}

		void OnBtnAddSlot() {
			MessageBroker.Default.Publish<AddSlotMessage>(default(AddSlotMessage));
		}
	}
}
