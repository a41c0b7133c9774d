namespace CyneRex.TaskCore.Common.Enums
{
    public enum ProxyUsingType
    {
        DoNotUseProxy,                // Не использовать прокси
        IfPossible,                 // Использовать прокси, если возможно
        UseProxyWithoutRemove,       // Всегда использовать прокси не удаляя подходящий по лейблам прокси
        UseProxy,          // Всегда использовать прокси удаля подходящий прокси
    }
}
