/*
 * Plays the effects for the tension gauge's final pin. Init hides both animators. PlayTouchEffect
 * shows the touch animator, plays the state named after the enum value, and hides it again after
 * 0.4 seconds. The appear animator is only hidden here.
 */
using UnityEngine;

public class InGame_Tension_EffectFinalPin : MonoBehaviour
{
	[SerializeField]	private DorteTor.FF_InGameTension tension = null;		// FF_InGameTension
    [SerializeField]	private Animator effectFinalPinTouch = null;                // 세 번째 핀 가 닿았습니다 이펙트
    [SerializeField]	private Animator effectFinalPinAppear = null;               // 세 번째 핀 출력

    private enum eEffectFinalPin
    {
        fx_pin_touch,
        fx_pin_appear,
    }

    public void Init()
    {
        effectFinalPinTouch.gameObject.SetActive(false);
        effectFinalPinAppear.gameObject.SetActive(false);
    }

    public void PlayTouchEffect()
    {
        effectFinalPinTouch.gameObject.SetActive(true);
        // The animator state name must equal the enum name text "fx_pin_touch".
        effectFinalPinTouch.Play(eEffectFinalPin.fx_pin_touch.ToString());
        // Calling again within 0.4 seconds schedules another hide, and the first one to fire hides
        // the effect.
        Invoke("SetActiveOffTouchEffect", 0.4f);
    }

    void SetActiveOffTouchEffect() { effectFinalPinTouch.gameObject.SetActive(false); }
}
