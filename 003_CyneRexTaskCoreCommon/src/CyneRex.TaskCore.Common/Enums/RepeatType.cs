namespace CyneRex.TaskCore.Common.Enums
{
    /// <summary>
    /// Варианты окончания планирования
    /// </summary>
    public enum RepeatType
    {
        /// <summary>
        /// Повторять бесконечно
        /// </summary>
        WithoutEnd,

        /// <summary>
        /// Повторить указанное количество раз
        /// </summary>
        FinishAfter,

        /// <summary>
        /// Повторять до указаной даты
        /// </summary>
        FinishByDate,
    }
}
