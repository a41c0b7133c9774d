namespace ZenvalorScheduler.Common
{
    // Настройки планировщика задачи; наполняются планировщиком
    public interface IScheduler7Settings
    {
    }
}
