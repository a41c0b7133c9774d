namespace CyneRex.TaskCore.Common.Enums;

public enum PurchaseState
{
    /// <summary>
    /// Не является закупкой
    /// </summary>
    None,

    /// <summary>
    /// Актуальная подписка
    /// </summary>
    Actual,

    /// <summary>
    /// Обновляется
    /// </summary>
    Updating,

    /// <summary>
    /// Доступно обновление
    /// </summary>
    HasNewVersion,

    /// <summary>
    /// Доступна новая версия входных параметров
    /// </summary>
    HasNewInputSettings,

    /// <summary>
    /// Ожидает обновления проекта
    /// </summary>
    WaitingUpdate,
}
