// Stand-in for Unity's engine (UnityEngine): an editor hint; nothing reads it here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
