/*
 * Holds inspector references to an icon image and three text labels for a shop gold entry, along
 * with a top-info reference and a count field.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

public class ShopGoldUnit : MonoBehaviour
{
    [SerializeField] Image icon;
    [SerializeField] Text textName;
    [SerializeField] Text textCount;
    [SerializeField] Text textPrice;

    // data
    FF_TopInfo topInfo;
    int count;

    void ScrollCellIndex(int _count)
    {
    }

    public void BtnBuy()
    {
    }
}
