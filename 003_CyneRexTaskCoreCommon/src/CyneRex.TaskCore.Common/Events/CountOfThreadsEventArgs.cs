/*
 * Serializable event data with a thread id, an EventType and the task involved, passed to
 * ICountOfThreadsEventQueue.Enqueue.
 */
using System;
using CyneRex.TaskCore.Common.Enums;
using CyneRex.TaskCore.Common.Interfaces;

namespace CyneRex.TaskCore.Common.Events
{
    [Serializable]
    public class CountOfThreadsEventArgs : EventArgs
    {
        public int ThreadId { get; set; }
        public EventType CurType { get; set; }
        public ITask CurTask { get; set; }
    }
}
