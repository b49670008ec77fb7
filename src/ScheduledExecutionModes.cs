/*
 * Two states, Off and On; Off is zero, so it is the default.
 */
namespace Torritix.ClientSystemUpdate.Preferences
{
    public enum ScheduledExecutionModes
    {
        Off,
        On
    }
}
