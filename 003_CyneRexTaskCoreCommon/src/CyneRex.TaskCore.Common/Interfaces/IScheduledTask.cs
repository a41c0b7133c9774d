using System.Collections.Generic;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface IScheduledTask : ITask
    {
        IEnumerable<ITask> Tasks { get; }
        /// <summary>
        /// если не выполнен дочерний проект с ошибкой, выполняем следующий проект 
        /// </summary>
        bool IsContinueAfterError { get; set; }

        /// <summary>
        /// запускать с окном планировщика
        /// </summary>
        bool IsUseScheduler { get; set; }

        bool UpdateSettings(IScheduledTask sctask);
    }
}
