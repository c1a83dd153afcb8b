// Stand-in for the Spine runtime (Spine.Unity). The game's files import the namespace but use none of its
// types; this class only gives the namespace a member.
namespace Spine.Unity
{
    public static class SpineInfo
    {
    }
}
