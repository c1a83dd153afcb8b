// Stand-in for DOTween (DG.Tweening): the easing curves the game picks, and OutQuad, a tweener's default.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InCirc,
        OutCirc,
    }
}
