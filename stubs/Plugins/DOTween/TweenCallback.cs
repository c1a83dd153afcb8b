// Stand-in for DOTween (DG.Tweening): the callback of a tween's events.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
