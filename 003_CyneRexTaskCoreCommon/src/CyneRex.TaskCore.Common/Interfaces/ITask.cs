/*
 * Contract for a task: its name, Guid identity, optional parent task, and the execution, scheduler
 * and integration settings that govern a run. A task holds an IProject and manages units of work
 * through the add, complete and remove methods, and each IUnitOfWork refers back to it through
 * ParentTask. OnDone passes a Guid to its handlers.
 */
using System;
using CyneRex.InterfacesLibrary.Enums.Browser;
using CyneRex.TaskCore.Common.Enums;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface ITask
    {
        /// <summary>
        /// Название задачи.
        /// </summary>
        string Name { get; set; }
        ITask ParentTask { get; set; }
        /// <summary>
        /// Настройки выполнения
        /// </summary>
        IExecutionSettings ExecutionSettings { get; set; }
        /// <summary>
        /// Настройки планировщика
        /// </summary>
        ZenvalorScheduler.Common.IScheduler7Settings Scheduler7Settings { get; set; }

        /// <summary>
        /// Настройки интеграции
        /// </summary>
        IIntegrationSettings IntegrationSettings { get; set; }

        /// <summary>
        /// Старые настройки планировщика
        /// </summary>
        string OldSchedulerSettings { get; set; }

        /// <summary>
        /// Старые настройки триггера
        /// </summary>
        string OldTriggerSettings { get; set; }
        Guid Id { get; set; }
        IProject Project { get; }

        /// <summary>
        /// Read-only here; by that enum's comments, PurchaseState.None marks a task that is not a
        /// purchase.
        /// </summary>
        PurchaseState PurchaseState { get; }
        bool IsNewbie { get; set; }
        bool IsStoped { get; set; }
        bool IsEnable { get; set; }
        DateTime CreateTime { get; set; }
        /// <summary>
        /// Nullable, so a task may have no subscription end date.
        /// </summary>
        DateTime? SubcriptionEndDate { get; set; }
        string SettingsType { get; }
        /// <summary>
        /// Nullable, so a task may have no browser type.
        /// </summary>
        BrowserType? BrowserType { get; }

        event Action<Guid> OnDone;

        object Clone();
        void CloneWorks(ITask task);
        void RemoveWorks();
        void AddUnitOfWork(IUnitOfWork unitOfWork);
        void CompleteUnitOfWork(IUnitOfWork unitOfWork);
        void RemoveUnitOfWork(IUnitOfWork unitOfWork);
    }
}
