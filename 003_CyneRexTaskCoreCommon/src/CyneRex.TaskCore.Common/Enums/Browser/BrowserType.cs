namespace CyneRex.InterfacesLibrary.Enums.Browser
{
    // Браузерный движок, которым выполняется задача
    public enum BrowserType
    {
        Gecko,
    }
}
