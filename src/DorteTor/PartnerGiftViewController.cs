/*
 * Lets the player choose how many of one held gift to give. The buttons change the slot's shared
 * GiftAmount, and a subscription made in SetInfo redraws the amount and enables the plus and minus
 * buttons from it, so every change, from any source, shows at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// One gift in the gift popup: icon, name, the affection it gives, how many are held and how
	/// many are about to be given (GiftAmount, 0 to the held count).
	/// </summary>
	public class PartnerGiftViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _itemImg;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _expText;
		[SerializeField] private Text _haveCountText;
		[SerializeField] private Text _amountText;
		[SerializeField] private Button _plusBtn;
		[SerializeField] private Button _minusBtn;
		[SerializeField] private Button _maxBtn;

		private PartnerItemSlotDesc _desc;
		private System.IDisposable _amountDisposable;

		private void Awake()
		{
			_plusBtn.onClick.AddListener(ButtonPlus);
			_minusBtn.onClick.AddListener(ButtonMinus);
			_maxBtn.onClick.AddListener(ButtonMax);
		}

		private void OnDisable()
		{
			// Drops the subscription when the row is hidden; SetInfo must run again before the row
			// shows amounts.
			_amountDisposable.DisposeSafe();
		}

		public void SetInfo(PartnerItemSlotDesc _itemDesc)
		{
			_desc = _itemDesc;

			_itemImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
			_itemImg.spriteName = ResourceHelper.PartnerItemSpriteName(_desc.Record.Index);
			_nameText.text = _desc.Record.GetName();
			_expText.text = _desc.Exp.ToString();
			_haveCountText.text = _desc.Item.count.ToString();

			// Releases the previous slot's subscription before a reused row binds to a new one, so
			// an old slot no longer writes into this row.
			_amountDisposable.DisposeSafe();
			_amountDisposable = _desc.GiftAmount.Subscribe(amount =>
			{
				_amountText.text = amount.ToString();
				_minusBtn.interactable = amount > 0;
				// Plus stays enabled only below the held count; for example, with 4 held and 4
				// chosen it turns off.
				_plusBtn.interactable = amount < _desc.Item.count;
			});
		}

		public void ButtonPlus()
		{
			if (_desc.GiftAmount.Value < _desc.Item.count)
				_desc.GiftAmount.Value++;
		}

		public void ButtonMinus()
		{
			if (_desc.GiftAmount.Value > 0)
				_desc.GiftAmount.Value--;
		}

		public void ButtonMax()
		{
			// Jumps straight to the held count; the subscription then turns the plus button off.
			_desc.GiftAmount.Value = _desc.Item.count;
		}
	}
}
