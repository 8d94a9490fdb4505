/*
 * Start option record: an event key, command strings and sub-event keys.
 */
namespace CALMENO
{
    public class StartOptionData
    {
        public EventKey eKey;
        public string[] arrCmd;
        public EventKey[] arrSubDist;
    }
}
