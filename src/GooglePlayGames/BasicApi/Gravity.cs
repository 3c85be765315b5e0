/*
 * The values follow Android's Gravity constants, so they must not be renumbered.
 */
namespace GooglePlayGames.BasicApi
{
    /**
     * <summary>Screen placement of popups.</summary>
     */
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
