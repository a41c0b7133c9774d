/*
 * Schedule repetition kinds: by minutes, by days, or by work days.
 */
namespace CyneRex.TaskCore.Common.Enums
{
    public enum ScheduleType
    {
        EveryMinutes,
        EveryDays,
        EveryWorkDays
    }
}
