namespace CyneRex.InterfacesLibrary
{
    // Отметка сервисов, которые публикуются через WCF
    public interface IWcfService
    {
    }
}
