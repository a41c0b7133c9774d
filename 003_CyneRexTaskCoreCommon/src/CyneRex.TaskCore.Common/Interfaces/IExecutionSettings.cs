using System;
using CyneRex.TaskCore.Common.Enums;
using TaskStatus = CyneRex.TaskCore.Common.Enums.TaskStatus;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface IExecutionSettings
    {
        Guid Id { get; }
        /// <summary>
        /// Ограничение числа потоков.
        /// </summary>
        int LimitOfThreads { get; set; }

        /// <summary>
        /// Максимальное допустимое количество записей.
        /// </summary>
        int MaxAllowOfThreads { get; set; }

        /// <summary>
        /// Количество запущенных успешно.
        /// </summary>
        int DoneSuccessfully { get; set; }

        /// <summary>
        /// Количество выполненных записей истинно.
        /// </summary>
        int DoneAll { get; set; }

        /// <summary>
        /// Количество попыток выполнений для недочитых записей.
        /// </summary>
        int NumberOfTries { get; set; }

        /// <summary>
        /// Последнее кол-во попыток повторений записей запуска с ошибкой.
        /// </summary>
        int LastNumberOfTries { get; set; }

        /// <summary>
        /// Приоритет выполнения (xн.: 9 выполнится раньше 10)
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Использовать прокси
        /// </summary>
        ProxyUsingType Proxy { get; set; }

        /// <summary>
        /// Лейблы прокси 
        /// </summary>
        string ProxyLabels { get; set; }

        /// <summary>
        /// Лейблы групп
        /// </summary>
        string GroupLabels { get; set; }

        /// <summary>
        /// Состояния групп
        /// </summary>
        string GroupStates { get; set; }

        /// <summary>
        /// Сколько открыть потоков запускателю
        /// </summary>
        int CountOfThreads { get; set; }

        /// <summary>
        /// Текущий учтановленный статус выполнения 
        /// </summary>
        TaskStatus Status { get; set; }

        /// <summary>
        /// Время изменения статуса
        /// </summary>
        DateTime StatusLastChange { get; set; }

        /// <summary>
        /// Запускать в случайном порядке
        /// </summary>
        bool ShouldBeExecutedRandomly { get; set; }

        // Readonly propertyes
        bool IsActive { get; }
        bool IsReady { get; }
        bool IsSchedule { get; }
        bool IsWork { get; }
        bool IsStoped { get; }
        bool IsWaitPerform { get; }
        bool IsSuccess { get; }
        bool IsDone { get; }

        int Timeout { get; set; }


        int MaxNumOfSuccessStop { get; set; }
        int MaxNumOfFailStop { get; set; }
        int NumOfFailStop { get; set; }
        bool ShowTask { get; set; }

        /// <summary>
        /// Отслеживать ли дочерние процессы программы. Если устновлено в TRUE, то выполнение задачи будет завершено,
        /// как только останктся 1 процесс, если в FALSE - то программа будет ждать, пока закроются все процессы
        /// </summary>
        bool TraceTask { get; set; }

        bool PerformBadEndOnInterrupt { get; set; }

        void ApplyUiChanges(IExecutionSettings set);
        void Copy(IExecutionSettings set);


        string ToString();
        object Clone();
        void LoadFromString(string source);

        void SetStatus(TaskStatus status);
    }
}
