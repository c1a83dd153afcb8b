using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// One partner's fishbowl in Partner_PopupFishBowl's list: its name, the full bowls (rewards
	/// ready) and the fill of the next one. The info button opens the bowl's rewards, the reward
	/// button (with a full bowl) claims one.
	/// </summary>
	public class Partner_FishBowlListUnit : MonoBehaviour
	{
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _rewardCountText;
		[SerializeField] private Text _expText;
		[SerializeField] private Image _expBar;
		[SerializeField] private Button _infoButton;
		[SerializeField] private Button _rewardButton;

		private int _fishBowlId;
		private IDisposable _pointDisposable;

		private void Awake()
		{
			_infoButton.onClick.AddListener(() => MessageBroker.Default.Publish(new Partner_PopupFishBowl.OpenDescriptionMessage { FishBowlId = _fishBowlId }));
			_rewardButton.onClick.AddListener(() => MessageBroker.Default.Publish(new Partner_PopupFishBowl.RewardMessage { FishBowlId = _fishBowlId }));
		}

		public void ScrollCellIndex(int index)
		{
			PartnerFishBowlDesc desc = GameIoc.PartnerViewModel.GetFishBowls()[index];
			_fishBowlId = desc.FishBowlId;
			_nameText.text = BF_Localization.Instance.GetFishbowlName(desc.Item.Index);
			_pointDisposable.DisposeSafe();
			_pointDisposable = desc.PointNormalize.Subscribe(value =>
			{
				_rewardCountText.text = string.Format("x{0}", (int)value);
				_expText.text = string.Format("{0:F1}%", (value - (int)value) * 100);
				_expBar.fillAmount = value - (int)value;
				_rewardButton.interactable = 1 <= value;
			});
		}

		private void OnDespawned()
		{
			_pointDisposable.DisposeSafe();
		}
	}
}
