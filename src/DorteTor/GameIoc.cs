/*
 * Holds two MVVM Light SimpleIoc containers, one for view models and one exposed as Fighting, plus
 * lazily cached references to some view models. InstallViewModel must run before any view model
 * getter. It resets the container, clears every cached reference and registers each view model
 * type, so a getter used after reinstalling resolves from the fresh registrations instead of
 * returning an instance from before.
 */
using GalaSoft.MvvmLight.Ioc;

namespace DorteTor {
	/// <summary>
	/// Ioc 홀더.
	/// </summary>
	public static class GameIoc {
		private static SimpleIoc _fightingIoc = new SimpleIoc();
		
		private static SimpleIoc _viewModelIoc = new SimpleIoc();

		/// <summary>
		/// 전투 Ioc.
		/// </summary>
		public static SimpleIoc Fighting {
			get {
				return _fightingIoc;
			}
		}

		/// <summary>
		/// ViewModel Ioc.
		/// </summary>
		public static SimpleIoc ViewModel {
			get {
				return _viewModelIoc;
			}
		}

		/// <summary>
		/// View 모델 배치.
		/// </summary>
		public static void InstallViewModel() {
			// Reset drops all registrations and created instances, so anything resolved earlier is
			// no longer served by this container.
			_viewModelIoc.Reset();

			// Clearing the caches here keeps the static getters in step with the reset container.
			_playerViewModel = null;
			_inventoryViewModel = null;
			_partnerViewModel = null;
			_attendanceViewModel = null;
			_rankingViewModel = null;
			_masterCupViewModel = null;
			_optionViewModel = null;
			_supplyBoxViewModel = null;

			// 업데이트가 빈번한 ViewModel의 경우 Static 변수 캐싱
			_viewModelIoc.Register<CollectionViewModel>();
			// Register<T>() with no arguments creates each instance lazily, on its first
			// GetInstance.
			_viewModelIoc.Register<ShopViewModel>();
			_viewModelIoc.Register<InventoryViewModel>();
			_viewModelIoc.Register<PartnerViewModel>();
			_viewModelIoc.Register<PlayerViewModel>();
			_viewModelIoc.Register<AttendanceViewModel>();
			_viewModelIoc.Register<RankingViewModel>();
			_viewModelIoc.Register<FishTankViewModel>();
			_viewModelIoc.Register<MasterCupViewModel>();
			_viewModelIoc.Register<OptionViewModel>();
			_viewModelIoc.Register<MyProfileViewModel>();
			_viewModelIoc.Register<GradeShopViewModel>();
			_viewModelIoc.Register<SupplyBoxViewModel>();
			_viewModelIoc.Register<PartnerFishingViewModel>();
		}


		/// <summary>
		/// 전투 모델 배치.
		/// </summary>
		public static void InstallFighting() {
			// Only clears the fighting container; nothing is registered into it here.
			_fightingIoc.Reset();
		}

		/// <summary>
		/// These are the caches behind the properties below; null means not yet resolved since the
		/// last install.
		/// </summary>
		static PlayerViewModel _playerViewModel;
		static InventoryViewModel _inventoryViewModel;
		static PartnerViewModel _partnerViewModel;
		static AttendanceViewModel _attendanceViewModel;
		static RankingViewModel _rankingViewModel;
		static MasterCupViewModel _masterCupViewModel;
		static OptionViewModel _optionViewModel;
		static SupplyBoxViewModel _supplyBoxViewModel;

		public static PlayerViewModel PlayerViewModel {
			get {
				// The first access resolves from the container and keeps the result; later calls
				// return that field until InstallViewModel clears it.
				return _playerViewModel ??(_playerViewModel = ViewModel.GetInstance<PlayerViewModel>());
			}
		}
		public static InventoryViewModel InventoryViewModel {
			get {
				return _inventoryViewModel ?? (_inventoryViewModel = ViewModel.GetInstance<InventoryViewModel>());
			}
		}
		public static PartnerViewModel PartnerViewModel {
			get {
				return _partnerViewModel ?? (_partnerViewModel = ViewModel.GetInstance<PartnerViewModel>());
			}
		}
		public static AttendanceViewModel AttendanceViewModel {
			get {
				return _attendanceViewModel ?? (_attendanceViewModel = ViewModel.GetInstance<AttendanceViewModel>());
			}
		}
		public static RankingViewModel RankingViewModel {
			get {
				return _rankingViewModel ?? (_rankingViewModel = ViewModel.GetInstance<RankingViewModel>());
			}
		}

		public static MasterCupViewModel MasterCupViewModel {
			get {
				return _masterCupViewModel ?? (_masterCupViewModel = ViewModel.GetInstance<MasterCupViewModel>());
			}
		}

		public static OptionViewModel OptionViewModel {
			get {
				return _optionViewModel ?? (_optionViewModel = ViewModel.GetInstance<OptionViewModel>());
			}
		}

		public static SupplyBoxViewModel SupplyBoxViewModel {
			get {
				return _supplyBoxViewModel ?? (_supplyBoxViewModel = ViewModel.GetInstance<SupplyBoxViewModel>());
			}
		}
	}
}
