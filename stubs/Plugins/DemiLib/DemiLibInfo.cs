// Stand-in for DemiLib (DG.DemiLib), the library DOTween ships with. The game's files import the namespace
// but use none of its types; this class only gives the namespace a member.
namespace DG.DemiLib
{
    public static class DemiLibInfo
    {
    }
}
