/*
 * Pairs a dropped item's table index with its count.
 */
using BaseFrame;
using UnityEngine;

public class LandingDropItemInfo 
{
    public int dropItemIndex;
    public int dropItemCount;

    public LandingDropItemInfo(int _index, int _count)
    {
        dropItemIndex = _index;
        dropItemCount = _count;
    }
}
