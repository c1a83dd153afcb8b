// Stand-in for the Unity engine's UI: Graphic and the components that show something (Text, Image, RawImage).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        // Serialized as Unity serializes it, so a prefab can hold the text its view shows.
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
