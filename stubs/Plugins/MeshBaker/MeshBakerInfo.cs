// Stand-in for Mesh Baker (DigitalOpus.MB.Core). The game's files import the namespace but use none of its
// types; this class only gives the namespace a member.
namespace DigitalOpus.MB.Core
{
    public static class MeshBakerInfo
    {
    }
}
