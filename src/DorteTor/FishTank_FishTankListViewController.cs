using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The list of fish tanks in the fish tank page and the tank now open. The open tank starts as
	/// the represent tank (else the first owned one); entering another changes it. Buying a tank
	/// and choosing the represent tank are handled here; the page handles entering and new slots.
	/// A tank or slot bought from a fish's change popup redraws the list too.
	/// </summary>
	public class FishTank_FishTankListViewController : MonoBehaviour
	{
		[SerializeField] private FishTankSchoolController _schoolController;
		[SerializeField] private RectTransform _content;
		[SerializeField] private GameObject _listUnitPrefab;

		[HideInInspector] public int selectFishTankIndex = -1;
		[HideInInspector] public int selectFishTankListIndex;

		private readonly List<FishTankListUnit> _units = new List<FishTankListUnit>();
		private readonly List<IDisposable> _disposables = new List<IDisposable>();

		public FishTankSchoolController SchoolController
		{
			get { return _schoolController; }
		}

		public FishTankInfo SelectedFishTankInfo
		{
			get
			{
				return GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList().Find(x => x.index == selectFishTankIndex);
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);

			_disposables.Add(MessageBroker.Default.Receive<FishTankListUnit.BuyMessage>().Subscribe(msg => BuyFishTank(msg.Index)));
			_disposables.Add(MessageBroker.Default.Receive<FishTankListUnit.RepresentMessage>().Subscribe(msg => SetRepresent(msg.Info)));
			_disposables.Add(MessageBroker.Default.Receive<Popup_FishTankChange.ChangedMessage>().Subscribe(_ => ChangeFishTankInfo()));

			List<FishTankInfo> infos = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
			FishTankInfo start = infos.Find(x => x.isOpen && x.isRepresent) ?? infos.Find(x => x.isOpen);
			if (start != null)
				selectFishTankIndex = start.index;
		}

		public void Hide()
		{
			_disposables.ForEach(x => x.DisposeSafe());
			_disposables.Clear();
			_schoolController.FHAllRemoveFish();
			gameObject.SetActive(false);
		}

		public void SetupFishTankListView()
		{
			_listUnitPrefab.SetActive(false);
			foreach (FishTankListUnit unit in _units)
				Destroy(unit.gameObject);
			_units.Clear();

			List<FishTankInfo> infos = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
			for (int i = 0; i < infos.Count; i++)
			{
				GameObject go = Instantiate(_listUnitPrefab, _content);
				go.name = "tank" + i;
				go.SetActive(true);
				FishTankListUnit unit = go.GetComponent<FishTankListUnit>();
				_units.Add(unit);
				unit.Init(infos[i], i);
			}
		}

		/// <summary>
		/// _listIndex is the tank's position in the list.
		/// </summary>
		public void EnterFishTank(int _listIndex)
		{
			List<FishTankInfo> infos = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
			if (_listIndex < 0 || infos.Count <= _listIndex)
				return;

			selectFishTankIndex = infos[_listIndex].index;
			selectFishTankListIndex = _listIndex;
			ChangeFishTankInfo();
		}

		/// <summary>
		/// Draws every row again from the view model.
		/// </summary>
		public void ChangeFishTankInfo()
		{
			List<FishTankInfo> infos = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
			if (infos.Count != _units.Count)
			{
				SetupFishTankListView();
				return;
			}

			for (int i = 0; i < _units.Count; i++)
				_units[i].Init(infos[i], i);
		}

		private void BuyFishTank(int _listIndex)
		{
			List<FishTankInfo> infos = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList();
			if (_listIndex < 0 || infos.Count <= _listIndex)
				return;

			var popup = FlowNavigationHelper.PushPopup<Popup_FishTankBuy>(ePopupUi.Popup_FishTankBuy);
			popup.Open(infos[_listIndex], ChangeFishTankInfo);
		}

		private void SetRepresent(FishTankInfo _info)
		{
			foreach (FishTankInfo info in GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishTankInfoList())
				info.isRepresent = info.index == _info.index;

			ChangeFishTankInfo();
		}
	}
}
