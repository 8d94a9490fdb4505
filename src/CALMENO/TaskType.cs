/*
 * Three task categories with no eNone member, so an unset TaskType is eEvent (0).
 */
namespace CALMENO
{
    public enum TaskType
    {
        eEvent,
        eNormal,
        eSub,
    }
}
