/*
 * Serves a per-session WCF download service that queues fetch jobs on a shared thread pool and
 * lets clients poll for their results by index. Per-instance state tracks one session's issued
 * indices and finished results; static state (parent process list, trash folder, pool, browser and
 * form) is shared by every session. A worker stores exactly one result tuple per index under
 * _resultsLocker, and GetResult hands it out once and forgets the index. AddParent starts a
 * monitor that ends this process once none of the registered parent processes remain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonTypes;
using Gecko;
using Global.Browser;
using Global.Threads;
using System.Diagnostics;
using NLog;

namespace ResourceDownloader
{
    using System.ServiceModel;
    using Browser;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public partial class ResourceDownloadController : IResourceDownloadController, CyneRex.InterfacesLibrary.IWcfService
    {
        /// <summary>
        /// Per-session counter; the last issued index, so the first Download yields 1.
        /// </summary>
        private volatile int _currentIndex;
        static System.Timers.Timer monitorTimer;

        private volatile int _started;

        private int _taked;
        /// <summary>
        /// Keyed by index: result text, optional raw bytes, response code and whether the elapsed
        /// time exceeded the timeout.
        /// </summary>
        private readonly Dictionary<int, Tuple<string, byte[], int, bool>> _results = new Dictionary<int, Tuple<string, byte[], int, bool>>();
        /// <summary>
        /// Indices issued but not yet collected; GetResult uses it to tell an unknown index from a
        /// pending one.
        /// </summary>
        private readonly ConcurrentDictionary<int, bool> _started_ind = new ConcurrentDictionary<int, bool>();
        private readonly object _resultsLocker = new object();

        private static readonly NLog.Logger _log = LogManager.GetCurrentClassLogger();
        private static readonly MainForm _form = new MainForm();
        private static string _trashFolder;
        /// <summary>
        /// The pool limit is the requested count plus 20, so 6 gives a MaxCount of 26.
        /// </summary>
        static public int ThreadCount { set { _log.Trace("ThreadCount =" + value.ToString()); threadHell.MaxCount = value + 20; } }
        static readonly object _parentsLocker = new object();
        static readonly ThreadHell threadHell = new ThreadHell();
        static List<int> _parents;
        public static List<int> Parents { get { return _parents; } set { _parents = value; } }
        static bool _monitorStarted = false;
        static Gecko.WindowlessWebView _browser;

        static ResourceDownloadController()
        {
            Parents = new List<int>();
        }

        public ResourceDownloadController()
        {

        }

        static public MainForm Form { get { return _form; } }
        static public WindowlessWebView Browser { get { return _browser; } set { _browser = value; } }

        public static string TrashFolder
        {
            get
            {
                return _trashFolder;
            }
            // Every assignment appends a backslash and recursively deletes and recreates the
            // folder, so setting it always leaves it empty; "C:\tmp" becomes "C:\tmp\".
            set
            {
                _trashFolder = value;
                _trashFolder += @"\";

                if (System.IO.Directory.Exists(_trashFolder))
                {
                    System.IO.Directory.Delete(_trashFolder, true);
                }

                System.IO.Directory.CreateDirectory(_trashFolder);
            }
        }

        static void StartMonitorTimer()
        {
            _log.Trace("StartMonitorTimer");
            // Fires every 4 seconds on a thread-pool thread until the process exits.
            monitorTimer = new System.Timers.Timer();
            monitorTimer.AutoReset = true;
            monitorTimer.Interval = 4 * 1000;
            monitorTimer.Elapsed += monitorTimer_Elapsed;
            monitorTimer.Enabled = true;
            monitorTimer.Start();
        }

        static void monitorTimer_Elapsed(object sender, System.EventArgs e)
        {
            lock (_parentsLocker)
            {
                bool anyAlive = false;
                // Walks backwards so RemoveAt does not skip the next entry.
                for (int i = Parents.Count - 1; i >= 0; i--)
                {
                    var pid = Parents[i];

                    Process proc = null;

                    try
                    {
                        proc = Process.GetProcessById(pid);
                    }
                    catch (Exception ex)
                    {
                        _log.Trace(ex);
                        // Only pids that cannot be looked up are dropped; a process that is found
                        // but has exited stays listed but does not count as alive.
                        Parents.RemoveAt(i);
                    }

                    if (proc != null && !proc.HasExited)
                    {
                        anyAlive = true;
                    }
                    proc?.Dispose();
                }
                if (anyAlive)
                {
                    return;
                }
                // Reached when no parent is alive, including when the list is empty, so the
                // process kills itself while still holding the lock.
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Runs on a pool thread; every path ends with at most one entry for the index, since each
        /// add is checked with ContainsKey under the lock.
        /// </summary>
        private void DownloadWorker(object obj)
        {
            ParseDataHandler handler = null;
            ParseData para = null;
            var now = DateTime.Now;
            try
            {
                para = (ParseData)obj;

                handler = new ParseDataHandler();
                handler.data = para;
                handler.Run();

                // True when the run took longer than the handler's Timeout in milliseconds; with
                // Timeout 30000 and a 31-second run it is true.
                var timeoutExpired = (DateTime.Now - now) > new TimeSpan(0, 0, 0, 0, handler.Settings().Timeout);

                lock (_resultsLocker)
                {
                    if (!_results.ContainsKey(para.Index))
                    {
                        if (!handler.NetErrExists())
                        {
                            if (!string.IsNullOrEmpty(handler.GetStatusText())
                                || !string.IsNullOrEmpty(handler.GetResult())
                                || !string.IsNullOrEmpty(handler.GetResultBroken()))
                            {
                                string result;
                                // ResultBroken returns only the broken text, Mixed joins status
                                // and broken text with a newline, and any other mode returns the
                                // result, prefixed by the status line when that is non-empty.
                                switch (handler.Settings().Responce)
                                {
                                    case ZLBrowserPage.ResultType.ResultBroken:
                                        result = handler.GetResultBroken();
                                        break;

                                    case ZLBrowserPage.ResultType.Mixed:
                                        result = string.Format("{0}\n{1}", handler.GetStatusText(), handler.GetResultBroken());
                                        break;

                                    default:
                                        result = string.IsNullOrEmpty(handler.GetStatusText())
                                                     ? handler.GetResult()
                                                     : string.Format("{0}\n{1}", handler.GetStatusText(), handler.GetResult());
                                        break;
                                }

                                _results.Add(para.Index, new Tuple<string, byte[], int, bool>(result,
                                                                                                para.NeedReturnResultBytes ? handler.GetResultInBytes() : null,
                                                                                                handler.GetRespCode(), timeoutExpired));
                                // Returning here skips the empty-result record below.
                                return;
                            }
                        }
                        // A network error, or empty status, result and broken text, is recorded as
                        // empty text, no bytes and code 0.
                        _results.Add(para.Index, new Tuple<string, byte[], int, bool>(string.Empty, null, 0, timeoutExpired));
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error DownloadWorker");
                // If obj is not a ParseData the cast above failed, para stays null and nothing is
                // stored.
                var timeoutExpired = !(obj is ParseData) || (DateTime.Now - now) > new TimeSpan(0, 0, 0, 0, ((ParseData)obj).Timeout);
                lock (_resultsLocker)
                {
                    if (para != null && !_results.ContainsKey(para.Index))
                    {
                        _results.Add(para.Index, new Tuple<string, byte[], int, bool>(string.Empty, null, 0, timeoutExpired));
                    }
                }
            }
        }

        [Obsolete("The method is not used anymore, replacement in ProxyChecker.ProxyResources.ResourceExecutorZL", true)]
        public int Download(ParseData data)
        {
            _log.Trace("Download " + data.TargetAddress);
            // Both the field and data.Index receive the previous index plus one, so the returned
            // value identifies this job in GetResult.
            _currentIndex = data.Index = _currentIndex + 1;
            _started_ind.TryAdd(_currentIndex, false);
            threadHell.EnqueueWorker(DownloadWorker, data);
            _started++;
            _log.Trace("Index {0} started; started={1}", data.Index, _started);
            return _currentIndex;
        }

        /// <summary>
        /// Queues nothing and always returns -1.
        /// </summary>
        public int DownloadViaBrowser(ParseData data)
        {
            return -1;
        }

        /// <summary>
        /// Returns true with empty values for an unknown or already collected index, leaving
        /// timeoutExpired untouched; true with the stored values (removing both entries) when
        /// finished; false while still pending.
        /// </summary>
        public bool GetResult(int index, ref string result, ref byte[] bytes, ref int respCode, ref bool timeoutExpired)
        {
            lock (_resultsLocker)
            {
                if (!_started_ind.ContainsKey(index))
                {
                    result = string.Empty;
                    bytes = null;
                    respCode = 0;
                    return true;
                }

                if (_results.ContainsKey(index))
                {
                    result = _results[index].Item1;
                    bytes = _results[index].Item2;
                    respCode = _results[index].Item3;
                    timeoutExpired = _results[index].Item4;
                    _results.Remove(index);
                    _started_ind.TryRemove(index, out _);
                    _taked++;
                    _log.Trace("Index {0} completed; taked={1}", index, _taked);
                    return true;
                }
                return false;
            }
        }

        public bool SetParent(int pid)
        {
            return AddParent(pid);
        }

        /// <summary>
        /// The first call starts the monitor exactly once; duplicate pids are ignored and the
        /// result is always true.
        /// </summary>
        internal static bool AddParent(int pid)
        {
            lock (_parentsLocker)
            {
                _log.Trace("SetParent:" + pid);
                if (!_monitorStarted)
                {
                    StartMonitorTimer();
                    _monitorStarted = true;
                }
                if (!Parents.Contains(pid)) Parents.Add(pid);
            }

            return true;
        }

        public bool SetFolder(string path)
        {
            return SetTrashFolder(path);
        }

        internal static bool SetTrashFolder(string path)
        {
            _log.Trace("SetFolder:" + path);
            TrashFolder = path;
            // Reports whether the freshly recreated folder exists.
            return System.IO.Directory.Exists(TrashFolder);
        }

        public void SetThreadCount(int count)
        {
            _log.Trace("ThreadCount =" + count.ToString());
            // The setter logs the value again and adds 20 for the pool limit.
            ThreadCount = count;
        }

        /// <summary>
        /// Does nothing; a completed call only shows the service answered.
        /// </summary>
        public void IsAlive()
        {

        }


        // Класс, реализующий графическое окно приложения
        public sealed partial class MainForm : System.Windows.Forms.Form
        {
            private System.ComponentModel.IContainer components;

            public MainForm()
            {
                InitializeComponent();

                // The Shown handler is attached after the designer setup has run.
                Shown += MainForm_Shown;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

        }
    }

}
