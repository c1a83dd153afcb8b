// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller). The game's files import the namespace but
// use none of its types; this class only gives the namespace a member.
namespace EnhancedUI.EnhancedScroller
{
    public static class EnhancedScrollerInfo
    {
    }
}
