/*
 * Accepts CountOfThreadsEventArgs instances one at a time through Enqueue.
 */
using CyneRex.TaskCore.Common.Events;

namespace CyneRex.TaskCore.Common.Interfaces;

public interface ICountOfThreadsEventQueue
{
    void Enqueue(CountOfThreadsEventArgs args);
}
