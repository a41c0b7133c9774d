namespace CyneRex.TaskCore.Common.Enums
{
    public enum TaskStatus
    {
        /// <summary>
        /// Новый проект
        /// </summary>
        Newbie,

        /// <summary>
        /// Выполнено с нужным кодом возврата
        /// </summary>
        Complete,

        /// <summary>
        /// Выполнено с кодом возврата
        /// </summary>
        NotComplete,

        /// <summary>
        /// В ожидании запуска по расписанию
        /// </summary>
        Schedule,

        /// <summary>
        /// Ожидает выполнения
        /// </summary>
        WaitPerform,


        /// <summary>
        /// Выполняется
        /// </summary>
        Perform,// Выполеннение.

        /// <summary>
        /// В ожидании прокси
        /// </summary>
        WaitProxy, //Ожидание прокси.

        /// <summary>
        /// Останавливается
        /// </summary>
        Stopping,// Остановка программы.

        /// <summary>
        /// Остановлена
        /// </summary>
        Stop, // Программа была остановлена

        /// <summary>
        /// Завершена с ошибкой
        /// </summary>
        Fail // Ошибка выполнения программы
    }
}
