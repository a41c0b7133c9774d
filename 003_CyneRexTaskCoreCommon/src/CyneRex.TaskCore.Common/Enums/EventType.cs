/*
 * Kinds of task events, carried as CurType in CountOfThreadsEventArgs.
 */
namespace CyneRex.TaskCore.Common.Enums
{
    public enum EventType
    {
        GetTask,
        ReleaseTask,
        ErrorTask,
        FinishTask,
        WaitProxy
    }
}
