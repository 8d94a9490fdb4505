/*
 * Popup placement values passed to SetGravityForPopups; they are not consecutive, so use the
 * names, never positions.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }
}
