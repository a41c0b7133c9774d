namespace CyneRex.TaskCore.Common.Enums
{
    /// <summary>
    /// Статус работы
    /// </summary>
    public enum UnitOfWorkStatus
    {
        /// <summary>
        /// Активен, не готов
        /// </summary>
        Active,

        /// <summary>
        /// Ожидает письма
        /// </summary>
        WaitingForEmail
    }
}
