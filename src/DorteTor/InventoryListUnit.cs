/*
 * One cell of the inventory scroll list. ScrollCellIndex takes a cell index, fetches that item
 * from InventoryViewModel, turns on the slot object matching inventorySlotType and fills either
 * the normal-slot widgets (type 0) or the material widgets (type 1). While filling it records in
 * isNew whether the item carried a new mark, draws the mark, then clears the mark. OnBtnSelect
 * later uses that recorded flag to tell the inventory which tab's new mark to update, and always
 * reports the cell index as the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor
{
    public class InventoryListUnit : MonoBehaviour
    {
        /// <summary>
        /// Indexed by inventorySlotType: element i is active only when the type equals i.
        /// </summary>
        [Header("-Slot Type-")]
        [SerializeField]
        GameObject[] slotTypeObj;

        [Header("-Item-")]
        [SerializeField]
        AtlasImage icon;

        [SerializeField]
        Image newIcon;

        [SerializeField]
        GameObject setInfo;

        [SerializeField]
        Image reinforceBg;

        [SerializeField]
        Text textReinforceCount;

        [SerializeField]
        Text textDurability;

        [SerializeField]
        Text textName;

        [SerializeField]
        Text textLevel;

        [SerializeField]
        Text textTier;

        [SerializeField]
        Text textAbility;

        [SerializeField]
        GameObject NoticeEquip;

        [SerializeField]
        GameObject NoticeLimitPlayerLevel;

        [SerializeField]
        Text equipPlayerLevel;

        [SerializeField]
        private RawImage iconBg;

        [SerializeField]
        private RawImage iconFrame;

        [SerializeField]
        private RawImage iconGrade;

        [SerializeField]
        private Image iconAbilityUp;

        [Header("-Material-")]
        [SerializeField]
        AtlasImage iconMaterial;

        [SerializeField]
        Text textStackMaterial;

        [SerializeField]
        Image newIconMaterial;

        [SerializeField]
        Text textNameMaterial;

        [SerializeField]
        private RawImage iconBgMaterial;

        [SerializeField]
        private RawImage iconFrameMaterial;

        [SerializeField]
        private RawImage iconGradeMaterial;


        /// <summary>
        /// Cell index; used for the object name, the model lookup and the selection message.
        /// </summary>
        int count;
        /// <summary>
        /// True when the item had newMarkCount above 0 during the last ScrollCellIndex; kept here
        /// because the count is cleared right after drawing.
        /// </summary>
        bool isNew;
        ItemInfo itemInfo;
        DorteTor.Data.tb_Item tbItem;

        InventoryViewModel _inventoryViewModel;

        /// <summary>
        /// Rebuilds the cell for index _count; index 7 renames the object "InventoryListUnit_7".
        /// </summary>
        private void ScrollCellIndex(int _count)
        {
            _inventoryViewModel = GameIoc.ViewModel.GetInstance<InventoryViewModel>();

            name = string.Format("InventoryListUnit_{0}", _count);
            count = _count;
            itemInfo = _inventoryViewModel.GetItemByIndex(count);

            for (int i = 0; i < slotTypeObj.Length; i++)
            {
                slotTypeObj[i].SetActive(itemInfo.inventorySlotType == i ? true : false);
            }

            // Hidden before the switch; only the normal slot turns the background back on, and the
            // frame stays hidden in both cases.
            iconBg.gameObject.SetActive(false);
            iconFrame.gameObject.SetActive(false);
            iconAbilityUp.gameObject.SetActive(false);

            tbItem = DorteTor.Data.TableData.Instance.GetItem(itemInfo.itemIndex);

            // Reset so a flag from an earlier call does not carry over to this item.
            isNew = false;
            switch (itemInfo.inventorySlotType)
            {
                case 0: //Normal Slot
                    iconBg.gameObject.SetActive(true);

                    iconBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tbItem.Rarity);
                    iconGrade.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, tbItem.Rarity);

                    reinforceBg.gameObject.SetActive(0 < itemInfo.reinforceCount);

                    textReinforceCount.text = string.Empty;
                    if (0 < itemInfo.reinforceCount)
                    {
                        textReinforceCount.text = string.Format("+{0}", itemInfo.reinforceCount);
                    }

                    // Repairable items read "current/max", e.g. "40/50"; others with both values
                    // above 0 read "x40"; the rest stay blank.
                    if (ItemData.IsRepairableItem(itemInfo.itemType, itemInfo.itemIndex))
                    {
                        textDurability.text = string.Format("{0}/{1}", itemInfo.durability, itemInfo.maxDurability);
                    }
                    else if (0 < itemInfo.maxDurability && 0 < itemInfo.durability)
                    {
                        textDurability.text = string.Format("x{0}", itemInfo.durability);
                    }
                    else
                    {
                        textDurability.text = string.Empty;
                    }

                    icon.spriteName = ResourceHelper.ItemSpriteName(tbItem.ItemType, tbItem.Index);

                    if (0 < itemInfo.newMarkCount)
                    {
                        isNew = true;
                    }
                    // The mark is drawn from newMarkCount before it is zeroed, so it shows on this
                    // draw and is hidden on later ones.
                    SetNewMark();
                    itemInfo.newMarkCount = 0;

                    textName.text = DorteTor.Data.TableExtension.GetName(tbItem);
                    textLevel.text = string.Empty;

                    textTier.gameObject.SetActive(0 < tbItem.TierMatch);
                    textTier.text = string.Format("T{0}", tbItem.TierMatch);

                    // The ability-up arrow shows only when the comparison returns a value above 0.
                    float abilityDiff = BF_DataManager.Instance.itemData.GetCompareEquipItemMainSubAbility(BF_Enum.eItemAbilityMainSubType.Main, itemInfo);
                    iconAbilityUp.gameObject.SetActive(0f < abilityDiff);

                    NoticeEquip.SetActive(false);
                    NoticeLimitPlayerLevel.SetActive(false);

                    // Equipped items show the equip notice and, if the set check passes, the set
                    // info; unequipped items with ItemLevel 5 get "Lv.5", though
                    // NoticeLimitPlayerLevel stays hidden here.
                    setInfo.SetActive(false);
                    if (itemInfo.isEquipment)
                    {
                        NoticeEquip.SetActive(true);
                        var checkItemSet = BF_DataManager.Instance.itemData.CheckItemSet(tbItem.ItemSetType);
                        setInfo.SetActive(checkItemSet);
                    }
                    else if (0 < tbItem.ItemLevel)
                    {
                        equipPlayerLevel.text = string.Format("Lv.{0}", tbItem.ItemLevel);
                    }
                    break;

                // Material slot: the frame stays hidden and the count shows as a plain number.
                case 1: //Stack Slot
                    iconBgMaterial.gameObject.SetActive(true);
                    iconBgMaterial.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tbItem.Rarity);

                    iconFrameMaterial.gameObject.SetActive(false);
                    iconGradeMaterial.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, tbItem.Rarity);

                    textStackMaterial.text = string.Format("{0}", itemInfo.haveCount);
                    iconMaterial.spriteName = ResourceHelper.ItemSpriteName(tbItem.ItemType, tbItem.Index);

                    if (0 < itemInfo.newMarkCount)
                    {
                        isNew = true;
                    }
                    SetNewMarkStackItem();

                    // The mark is drawn first, then the model is asked to clear it for this type
                    // and index.
                    GameIoc.InventoryViewModel.SetHaveStackItemNewMarkOff(itemInfo.itemType, itemInfo.itemIndex);

                    textNameMaterial.text = DorteTor.Data.TableExtension.GetName(tbItem);
                    break;
            }
        }

        private void SetNewMark()
        {
            newIcon.gameObject.SetActive(0 < itemInfo.newMarkCount ? true : false);
        }

        private void SetNewMarkStackItem()
        {
            newIconMaterial.gameObject.SetActive(0 < itemInfo.newMarkCount ? true : false);
        }

        /// <summary>
        /// Normal slots that were new send tab 4 for capsules, else itemType - 1 (type 2 gives tab
        /// 1); new stack slots send tab 5. The selection message with the cell index is always sent
        /// last.
        /// </summary>
        public void OnBtnSelect()
        {
            if (itemInfo.inventorySlotType == 0)
            {
                SetNewMark();

                if (isNew == true)
                {
                    if (ItemData.IsCapsuleItem(itemInfo.itemType))
                    {
                        GameMessenger.Instance.Send(new Inventory_Ui.SetTabNewMarkMessage(4));
                    }
                    else
                    {
                        GameMessenger.Instance.Send(new Inventory_Ui.SetTabNewMarkMessage(itemInfo.itemType - 1));
                    }
                }
            }
            else if (itemInfo.inventorySlotType == 1)
            {
                SetNewMarkStackItem();

                if (isNew == true)
                {
                    GameMessenger.Instance.Send(new Inventory_Ui.SetTabNewMarkMessage(5));
                }
            }

            GameMessenger.Instance.Send(new Inventory_Ui.SelectItemFromUnitMessage(count));
        }
    }
}
