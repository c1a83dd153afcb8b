/*
 * Builds a text listing of fish tank buffs for this popup: tanks from the view model are ordered,
 * each one's table row gives a buff type and value, and one localized line per tank is coloured
 * white when the tank is open and grey when it is closed. Tanks whose buff type is NONE add no
 * line. The close button hides the popup with a button sound, and the object is deactivated only
 * once the hide completes.
 */
using System.Linq;
using System.Text;
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor {
    public class FishTank_BuffViewController : BaseFrame.ViewController {
        [SerializeField] private Text _explainText;
        [SerializeField] private Button _closeButton;
        
        private const string OPEN_COLOR = "ffffffff";
        private const string CLOSE_COLOR = "808080ff";
        
        private void Start() {
            _closeButton.onClick.AddListener(Hide);
        }

        public override void Show(Parameters parameters) {
            base.Show(parameters);

            var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            var fishTankInfos = viewModel.GetFishTankInfoList();
            // Descending on a bool puts open tanks (true) first; within each group tanks keep
            // ascending index order.
            fishTankInfos = fishTankInfos.OrderByDescending(data => data.isOpen).ThenBy(data => data.index).ToList();
            
            var builder = new StringBuilder();
            
            foreach (var fishTankInfo in fishTankInfos) {
                var fishTank_table = DorteTor.Data.tb_FishTank.Manager.GetItemByIndex(fishTankInfo.index);
                
                if (fishTank_table.FishtankBuffType == eFishtankBuffType.NONE) {
                    continue;
                }

                var key = $"FishTank_Buff_{(int)fishTank_table.FishtankBuffType}";

                // The doubled braces leave a literal {1} for string.Format to fill with the
                // colour, while any {0} in the localized text takes the buff value.
                var str = $"<color=#{{1}}>{BF_Singleton<BaseFrame.BF_Localization>.Instance.GetText(key, eTextCategory.FishTank)}</color>";
                builder.AppendLine(
                    string.Format(str, fishTank_table.FishtankBuffValue, fishTankInfo.isOpen ? OPEN_COLOR : CLOSE_COLOR));
            }

            _explainText.text = builder.ToString();
            // Rebuilds the layout at once so the text's rect fits the new lines in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_explainText.transform as RectTransform);
        }

        public override void Hide() {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            
            base.Hide();
        }

        protected override void OnHideComplete() {
            base.OnHideComplete();

            gameObject.SetActive(false);
        }
    }
}
