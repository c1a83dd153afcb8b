/*
 * Base for shop list entries. It owns a tier-lock overlay, a grade overlay and a special-mark
 * image, which starts hidden. Subclasses call SetTierLock, SetGrade or SetSoldout to choose which
 * overlay shows.
 */
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class BaseShopListUnit : MonoBehaviour
    {
        [SerializeField]
        protected ListUnitTierLocked _tierLocked;
        [SerializeField]
        protected ListUnitGrade _grade;
        [SerializeField]
        protected AtlasImage _specialMarkImage;

        private void Awake()
        {
            _specialMarkImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the tier lock for the given tier and hides the grade overlay, so the two never
        /// show together here.
        /// </summary>
        protected void SetTierLock(int tier)
        {
            _tierLocked.gameObject.SetActive(true);
            _tierLocked.Setup(tier, ListUnitTierLocked.OwnerType.Shop);
            _grade.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Hides the tier lock, then picks the grade state in a fixed order. Sold out wins first.
        /// Next comes a lock when the player's grade level is below the group's LimitGradeLevel;
        /// for example, level 4 against a limit of 5 shows a lock labeled 5, while level 5 hides
        /// the overlay.
        /// </summary>
        protected void SetGrade(tb_GradeShop gradeShopRecord , UserGradeItem gradeItem)
        {
            _tierLocked.gameObject.SetActive(false);

            var vm = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();
            int myLevel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>().GetGradeLevel();
            var groupDesc = vm.GetGradeGroupDesc(gradeShopRecord.GradeGroup);
            if (gradeItem.is_soldout)
            {
                _grade.gameObject.SetActive(true);
                _grade.SetSoldout();
            }
            else if (myLevel < groupDesc.LimitGradeLevel)
            {
                _grade.gameObject.SetActive(true);
                _grade.SetLocked(groupDesc.LimitGradeLevel);
            }
            else
            {
                _grade.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unlike SetGrade, this leaves _tierLocked in whatever state it already has.
        /// </summary>
        protected void SetSoldout()
        {
            _grade.gameObject.SetActive(true);
            _grade.SetSoldout();
        }
    }
}
