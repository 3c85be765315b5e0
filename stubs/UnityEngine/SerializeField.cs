// Stand-in for UnityEngine.SerializeField: marks a private field that Instantiate copies and a view file fills.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
