using DorteTor;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The bar at the top of the screen: the player's hooks (of the most), coins, coral and pearls as
	/// they change, and, on content pages, the page title and the back text. The lobby and the fishing
	/// screen show no title.
	/// </summary>
	public class FF_TopInfo : MonoBehaviour
	{
		[SerializeField] private Text textHook;
		[SerializeField] private Text textCoin;
		[SerializeField] private Text textCoral;
		[SerializeField] private Text textPearl;
		[SerializeField] private Text textTitle;
		[SerializeField] private GameObject titleObj;
		[SerializeField] private GameObject backTextObj;

		private void Start()
		{
			PlayerViewModel playerVm = GameIoc.PlayerViewModel;
			playerVm.GetConsumeItemReactive(BF_Enum.eConsumeItem.Hook).TakeUntilDestroy(this).Subscribe(_ => SetHookText());
			playerVm.MaxHook.TakeUntilDestroy(this).Subscribe(_ => SetHookText());
			playerVm.GetConsumeItemReactive(BF_Enum.eConsumeItem.Coin).TakeUntilDestroy(this).Subscribe(count => textCoin.text = count.GetThousandCommaText());
			playerVm.GetConsumeItemReactive(BF_Enum.eConsumeItem.Coral).TakeUntilDestroy(this).Subscribe(count => textCoral.text = count.GetThousandCommaText());
			playerVm.GetConsumeItemReactive(BF_Enum.eConsumeItem.Pearl).TakeUntilDestroy(this).Subscribe(count => textPearl.text = count.GetThousandCommaText());
		}

		private void SetHookText()
		{
			PlayerViewModel playerVm = GameIoc.PlayerViewModel;
			textHook.text = string.Format("{0}/{1}", playerVm.GetHook(), playerVm.MaxHook.Value);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetMode(eTopInfoMode _mode)
		{
			titleObj.SetActive(_mode == eTopInfoMode.Contents);
			if (_mode != eTopInfoMode.Contents)
			{
				SetVisibleBackText(false);
			}
		}

		public void SetTopMenuTitle(string _title)
		{
			textTitle.text = _title;
		}

		public void SetVisibleBackText(bool _isVisible)
		{
			backTextObj.SetActive(_isVisible);
		}

		public int GetSiblingIndex()
		{
			return transform.GetSiblingIndex();
		}
	}
}
