// Stand-in for the UI extensions (Coffee.UIExtensions). The game's files import the namespace but use none
// of its types (AtlasImage, which they use, is in the global namespace); this class only gives the
// namespace a member.
namespace Coffee.UIExtensions
{
    public static class UIExtensionsInfo
    {
    }
}
