/*
 * Shows one attendance event entry: Set writes the index and count as text, puts the given texture
 * on the thumbnail, and shows the special marker only when _special is true, which it is not by
 * default.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttendanceEventScrollItemViewController : MonoBehaviour
{
    [SerializeField]
    Text textIndex;

    [SerializeField]
    Text textCount;

    [SerializeField]
    RawImage imageThumbnail;

    [SerializeField]
    GameObject objectSpecial;

    public void Set(int _index, int _count, Texture _texture, bool _special = false)
    {
        textIndex.text = _index.ToString();
        textCount.text = _count.ToString();
        imageThumbnail.texture = _texture;
        objectSpecial.SetActive(_special);
    }
}
