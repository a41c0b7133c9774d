/*
 * Starts the downloader process: it requires a --customSettingsRoot flag with a value, strips both
 * from the arguments, initialises settings and a dependency-injection host, then opens a
 * named-pipe WCF host whose address carries a version number. It then applies the thread count
 * from settings, the parent pid and trash folder from the remaining arguments, starts a one-shot
 * kill timer and runs the form's message loop. Each stage has its own try, so failures are logged
 * and startup continues, except that a host that cannot be created ends the program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Global.WcfHelpers;
using Microsoft.Extensions.Hosting;
using NLog;
using ResourceDownloader;
using ResourceDownloader.Properties;
using Global.SettingsManager;

static class Bootstrapper
{
    static System.Timers.Timer timer;
    private static readonly NLog.Logger _log = LogManager.GetCurrentClassLogger();
    static void StartTimer()
    {
        // One-shot: 8,640,000 ms, that is 2.4 hours after StartTimer, the process kills itself
        // regardless of work in progress.
        timer = new System.Timers.Timer();
        timer.AutoReset = false;
        timer.Interval = 8640000;
        timer.Elapsed += timer_Elapsed;
        timer.Enabled = true;
    }

    static void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    [STAThread]
    static void Main(string[] args)
    {
        // parse cmd line
        var index = args.ToList().FindIndex(x => x == "--customSettingsRoot");
        // Exits when the flag is missing or is the last argument with no value; for
        // ["1","--customSettingsRoot"] the index is 1, equal to Length - 1.
        if (index < 0 || args.Length - 1 == index)
        {
            _log.Debug("AppSettings arguments not passed");
            return;
        }

        var option = args[index + 1];
        var args_out = new List<string>(args);
        // Removing the flag and its value shifts the positional arguments;
        // ["--customSettingsRoot","C:\s","3","1234","C:\t"] becomes ["3","1234","C:\t"].
        args_out.RemoveRange(index, 2);
        args = args_out.ToArray();

        SettingsLocationManager.Instance.Init(option);
        
        try
        {
            // Создаем контейнер для хранения сваисов
            HostBuilder hostBuilder = new HostBuilder();
            // Контейнер является коллекцией, но сервисов
            hostBuilder.ConfigureServices((hostContext, services) =>
            {
                // регистрируем сервисы
                Startup.ConfigureServices(services);
            });

            // Строим провайдер 
            var provider = hostBuilder.Build();
            // записыаем его в статическое свойство ServiceProvider 
            // для того что бы сеса доступны были из любого метса нашего приложения
            Startup.ServiceProvider = provider.Services;
        }
        catch (Exception e)
        {
            _log.Error(e, "Error hostBuilder");
        }
              
        try
        {
            _log.Trace("Init GlobalSettings");
            Global.GlobalSettings.Init(true);
        }
        catch (Exception e)
        {
            _log.Error(e, "Error GlobalSettings Init");
        }

        HostInfo hostInfo;
        ServiceHost host = null;
        NetNamedPipeBinding binding = null; 
        try
        {
            var version = 0;
            if (args.Length > 0)
            {
                // A non-numeric version makes int.Parse throw, which the catch below turns into a
                // logged exit.
                version = int.Parse(args[0]);
            }

            var endPointAdress = string.Empty;

            // Конфигурирование WCF хоста по входящим параметрам
            hostInfo = new HostInfo
            {
                HostAdresses = new[] { new Uri(string.Format("net.pipe://localhost/{0}downloader.{1}", endPointAdress, version)) },
                HostType = typeof(ResourceDownloadController),
                EndPointAdresses = new[] { string.Format("net.pipe://localhost/{0}downloader.{1}", endPointAdress, version) },
                EndPointType = typeof(CommonTypes.IResourceDownloadController),

                CloseTimeout = new TimeSpan(0, 20, 0),
                ReceiveTimeout = new TimeSpan(48, 0, 0),
                SendTimeout = new TimeSpan(0, 20, 0),
                MaxConnections = 500
            };
            // Создаем хост
            if (!WcfHelper.CreateHost(ref host, ref binding, hostInfo))
            {
                throw new Exception("Cannot create Host");
            }
        }
        catch (Exception e)
        {
            _log.Error(e, "Error Host" );
            return;
        }

        try
        {
            // The setting is read as text with default "6"; a non-numeric value throws, and
            // ThreadCount is then never set.
            var threadCount = Convert.ToInt32(Global.GlobalSettings.Settings.ReadSetting<string>
                        (require: "False"
                        , @default: "6"
                        , settings_name: "ProxyChecker"
                        , setting_name: "Количество потоков, getRequests"
                        , auto_save: false));

            _log.Trace($"threadCountStr: {threadCount}");

            // Zero or negative counts are raised to 1.
            if(threadCount <= 0)
            {
                threadCount=1;
            }


            ResourceDownloadController.ThreadCount = threadCount;
             
            
        }
        catch (Exception e)
        {
            _log.Error(e, "Error threadCount");
        }

        try
        {
            if (args.Length > 1)
            {
                // Positional argument 1 is the parent pid and argument 2 the trash folder; a bad
                // pid throws before the folder is applied.
                ResourceDownloadController.AddParent(int.Parse(args[1]));
            }

            if (args.Length > 2)
            {
                ResourceDownloadController.SetTrashFolder(args[2]);
            }
            
        }
        catch (Exception e)
        {
            _log.Error(e, "Error parent arguments");
        }


        StartTimer();

        // Blocks until the form closes, after which pending log entries are flushed.
        Application.Run(ResourceDownloadController.Form);
        
        LogManager.Flush();
    }
}
