using System;

namespace Assets.CustomAssets.Scripts.View.World
{
    /// <summary>
    /// Raised when the world map's view has moved, so that labels over the map follow.
    /// </summary>
    public static class ChangePosPost
    {
        public static Action ChangePosAction;
    }
}
