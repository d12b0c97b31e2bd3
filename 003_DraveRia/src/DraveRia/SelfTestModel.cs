/*
 * Enums for the self test: its command state (standby, or a play or stop command in progress) and
 * which test mode runs.
 */
using System.Timers;
using System.Windows;
using System.Runtime.CompilerServices;

namespace DraveRia
{
    enum SelfTestState
    {
        KSTSStandby,
        KSTSPlayCMDProgressing,
        KSTSStopCMDProgressing
    }

    enum SelfTestMode
    {
        kSTNone,
        kSTPlayStop,
        kSTAttendedListPlayStop,
        kSTAttendedListPreview
    }
}
