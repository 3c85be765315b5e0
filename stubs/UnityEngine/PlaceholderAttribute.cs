// Part of the engine stand-in: marks an engine component's reference field that a view file fills with a placeholder, as a game's serialized fields are.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class PlaceholderAttribute : Attribute
    {
    }
}
