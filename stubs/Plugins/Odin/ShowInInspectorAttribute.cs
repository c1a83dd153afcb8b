// Stand-in for Odin Inspector (Sirenix.OdinInspector): the game's files import the namespace; its
// attributes only steer the editor's inspector, so one attribute is enough to stand for them.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ShowInInspectorAttribute : Attribute
    {
    }
}
