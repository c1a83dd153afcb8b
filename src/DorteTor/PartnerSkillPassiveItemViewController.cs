using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// One passive skill of a partner in the skill lists: icon, the partner level it opens at and a
	/// lock while the partner is below it.
	/// </summary>
	public class PartnerSkillPassiveItemViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _skillImg;
		[SerializeField] private Text _conditionLvText;
		[SerializeField] private GameObject _lockObj;

		/// <summary>
		/// _isSelectedPartner: the list of the partner in use, whose unlock state the data holds;
		/// otherwise (a profile being browsed) the lock follows _partnerLevel.
		/// </summary>
		public void SetInfo(PartnerPassiveSkillDesc _desc, int _index, int _partnerLevel, bool _isSelectedPartner)
		{
			_skillImg.spriteName = ResourceHelper.GetPartnerPassiveSkillName(_desc.Item.SkillId);
			_conditionLvText.text = "Lv " + _desc.Item.PartnerLevel;

			bool unlocked = _isSelectedPartner ? _desc.Unlocked : _desc.Item.PartnerLevel <= _partnerLevel;
			_lockObj.SetActive(!unlocked);
		}
	}
}
