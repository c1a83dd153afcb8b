/*
 * Shows one fish bowl's name and its possible drops as a grid of reward units, optionally with a
 * button to claim the bowl's gift. OpenPopupFishBowlInfo is the entry point: it stores the id,
 * shows the blind, destroys the units from the last opening, builds one unit for each tb_ItemDrop
 * row whose RewardGroupType equals the bowl's DropTypeMatch, then shows itself. Claiming asks the
 * server for the gift, pushes the shared reward popup and hides. Hide also turns the blind image
 * off.
 */
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class Partner_PopupFishBowlDescription : PopupViewController
    {
        [SerializeField] private BaseGroup _baseBind;

        /// <summary>
        /// Set on each opening and read by the receive button, so a claim always targets the bowl
        /// opened last.
        /// </summary>
        private int _fishBowlId;
        /// <summary>
        /// Units instantiated by this overlay, destroyed and cleared at the start of the next
        /// opening.
        /// </summary>
        private List<GameObject> rewardList = new List<GameObject>();

        #region Interface
        [System.Serializable]
        private class BaseGroup
        {
            public Text Title;

            public GameObject RewardItemUnit;
            public GridLayoutGroup Grid;
            public Button blindClose;
            public Button Close;
            public Button ReceiveReward;
            public Image BlindImage;
        }

        private void Start()
        {
            // The close button and a tap on the blind both just hide the overlay.
            _baseBind.Close.onClick.AddListener(Hide);
            _baseBind.blindClose.onClick.AddListener(Hide);

            _baseBind.ReceiveReward.onClick.AddListener(() =>
            {
                StartCoroutine(ButtonFishBowlReward());
            });
        }

        /// <summary>
        /// isReward decides whether the receive button is visible; fishbowlId defaults to 0 when
        /// omitted.
        /// </summary>
        public void OpenPopupFishBowlInfo(bool isReward, int fishbowlId = 0)
        {
            _fishBowlId = fishbowlId;
            _baseBind.BlindImage.gameObject.SetActive(true);
            _baseBind.ReceiveReward.gameObject.SetActive(isReward);


            PartnerFishBowlDesc fishBowlDesc = GameIoc.PartnerViewModel.GetFishBowlById(fishbowlId);
            _baseBind.Title.text = BF_Localization.Instance.GetFishbowlName(fishBowlDesc.Item.Index);

            // Without this, units from the previously opened bowl would remain in the grid next to
            // the new ones.
            RemoveList();

            // For example, a bowl whose DropTypeMatch is 3 gets one unit for every table row with
            // RewardGroupType 3; with no matching rows the grid is left empty.
            var bowlDropItemList = tb_ItemDrop.Objects.Where(x => x.RewardGroupType == fishBowlDesc.Item.DropTypeMatch).ToArray();

            foreach (var item in bowlDropItemList)
            {
                AddRewardList(item);
            }

            // Puts the grid back at a fixed local position (y 175, x and z 0) on every opening.
            _baseBind.Grid.rectTransform().localPosition = Vector3.up * 175;

            // Shown only after the title and grid are filled.
            Show(null);
        }

        public override void Hide()
        {
            base.Hide();

            // Undoes the blind activation made in OpenPopupFishBowlInfo.
            _baseBind.BlindImage.gameObject.SetActive(false);
        }

        private IEnumerator ButtonFishBowlReward()
        {
            // Uses the id stored by the last OpenPopupFishBowlInfo call.
            WaitForResponse<PartnerFishBowlRewardService, PartnerFishBowlRewardService.ResponseContext> wait = GameIoc.PartnerViewModel.RequestFishBowlGift(_fishBowlId);
            yield return wait;

            if (wait.IsSuccess())
            {
                Parameters parameters = FlowNavigationHelper.SpawnParam();
                // The drop collections are passed on as the response holds them.
                parameters["PartnerItems"] = wait.GetResponseContext().drop_partner_invens;
                parameters["Items"] = wait.GetResponseContext().drop_items;
                parameters["Gifts"] = wait.GetResponseContext().drop_gifts;
                parameters["Currencies"] = wait.GetResponseContext().drop_currencies;

                // The reward popup is pushed before this overlay hides itself.
                Partner_PopupFishBowl.ShowPartnerBowlRewardPopup(parameters);
                Hide();
            }
        }
        #endregion

        #region private Method
        private void AddRewardList(tb_ItemDrop dropItem)
        {
            // Clones the template under the grid so the grid layout positions it.
            GameObject unit = Instantiate(_baseBind.RewardItemUnit, Vector3.zero, Quaternion.identity, _baseBind.Grid.transform);
            // Instantiate copies the template's active state, so the clone is switched on
            // explicitly.
            unit.SetActive(true);
            unit.transform.localPosition = Vector3.zero;
            unit.GetComponent<PartnerFishBowlRewardListUnit>().SetInfo(dropItem);
            rewardList.Add(unit);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, but the list is cleared at once so the
        /// next AddRewardList calls start from an empty list.
        /// </summary>
        private void RemoveList()
        {
            for (int i = 0; i < rewardList.Count; i++)
            {
                Destroy(rewardList[i]);
            }
            rewardList.Clear();
        }
        #endregion
    }
}
