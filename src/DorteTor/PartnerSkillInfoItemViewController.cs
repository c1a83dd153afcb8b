/*
 * A single skill cell in a partner skill list. Set fills the icon, the lock overlay and the level
 * requirement. A tap reports the given id and this cell through onClick and marks the cell
 * selected. The owner can clear other cells with SetSelectObj.
 */
using System;
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class PartnerSkillInfoItemViewController : MonoBehaviour
    {
        [SerializeField] private Text textSkillLevel;
        [SerializeField] private AtlasImage imageSkillThumbnail;
        [SerializeField] private Button buttonSkillInfo;
        [SerializeField] private GameObject objectLock;
        [SerializeField] private GameObject objectSelect;

        private int _selectIndex;
        private BF_Enum.ePartnerSkillType _type;

        /// <summary>
        /// Invoked with the id given to Set and this cell, so the owner can track which cell is
        /// selected.
        /// </summary>
        public Action<int, PartnerSkillInfoItemViewController> onClick;

        /// <summary>
        /// id is returned unchanged through onClick. For unlocked skills the level text is left
        /// empty.
        /// </summary>
        public void Set(BF_Enum.ePartnerSkillType type, int id, string condLevel, string skillId, bool isUnlocked)
        {
            _type = type;
            _selectIndex = id;
            objectLock.SetActive(!isUnlocked);
            objectSelect.SetActive(false);
            
            if(isUnlocked)
                textSkillLevel.text = string.Empty;
            else
                textSkillLevel.text = "Lv " + condLevel;

            // Passive leaves the atlas as it was; only the two active types switch atlas before
            // the sprite name is set.
            switch (_type)
            {
                case BF_Enum.ePartnerSkillType.Passive:
                    break;
                case BF_Enum.ePartnerSkillType.ActiveSkill:
                    imageSkillThumbnail.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerActiveSkillBuff);
                    break;
                case BF_Enum.ePartnerSkillType.AutoSkill:
                    imageSkillThumbnail.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerAutoSkillBuff);
                    break;
            }

            imageSkillThumbnail.spriteName = skillId;
            // Clears earlier listeners so that calling Set again on a reused cell doesn't fire
            // ButtonSelectObj more than once per tap.
            buttonSkillInfo.onClick.RemoveAllListeners();
            buttonSkillInfo.onClick.AddListener(ButtonSelectObj);
        }

        public void ButtonSelectObj()
        {
            onClick.CallSafe(_selectIndex, this);
            objectSelect.SetActive(true);
        }

        public void SetSelectObj(bool isActive)
        {
            objectSelect.SetActive(isActive);
        }
    }
}
