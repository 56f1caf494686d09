// Stand-in for the Odin Inspector plug-in (Sirenix.OdinInspector): an editor-only attribute that
// groups fields in Unity's inspector. There is no inspector here; the attribute marks nothing.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group) { }
    }
}
