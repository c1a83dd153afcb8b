/*
 * Adds the popup open and close sound effects to the base screen's show and hide, each played
 * after the base call.
 */
using BaseFrame;

namespace DorteTor
{
  public class PopupViewController : IBaseUi
  {
    public override void Show(BaseFrame.Parameters parameters)
    {
      base.Show(parameters);
      BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pop_Open);
    }

    public override void Hide()
    {
      base.Hide();
      BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pop_Close);
    }
  }
}
