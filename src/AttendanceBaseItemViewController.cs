/*
 * Fills one attendance reward cell: SetInfo writes the index and reward count as text, sets the
 * sprite name on the AtlasImage, and toggles the special highlight and the already-rewarded check
 * mark, while the Animator is exposed so callers can drive the cell's animations.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

public class AttendanceBaseItemViewController : MonoBehaviour
{
    [SerializeField] private Text _textIndex;
    [SerializeField] private Text _textCount;
    [SerializeField] private AtlasImage _Img;
    [SerializeField] private GameObject _specialObj;
    [SerializeField] private GameObject _rewardedCheckObj;
    [SerializeField] private Animator _animator;

    public Animator Animator => _animator;

    public void SetInfo(int index, int count, string spriteName, bool special, bool rewarded)
    {
        _textIndex.text = index.ToString();
        _textCount.text = count.ToString();
        _Img.spriteName = spriteName;
        _specialObj.SetActive(special);
        _rewardedCheckObj.SetActive(rewarded);
    }
}
