// Stand-in for UnityEngine.HideInInspector: an editor hint with no effect here.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
