// Stand-in for UniRx (UniRx): Unit, the value of a stream that only tells that something happened.
namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default(Unit);
    }
}
