using System;
using System.Collections.Generic;
using System.Threading;

namespace Global.Threads
{
    // Очередь работ, которые выполняются не более чем в MaxCount потоках
    public class ThreadHell
    {
        private readonly Queue<Tuple<Action<object>, object>> _queue = new Queue<Tuple<Action<object>, object>>();
        private readonly object _locker = new object();
        private int _running;

        public int MaxCount { get; set; } = Environment.ProcessorCount;

        public void EnqueueWorker(Action<object> worker, object state)
        {
            lock (_locker)
            {
                _queue.Enqueue(Tuple.Create(worker, state));
                if (_running >= MaxCount)
                    return;
                _running++;
            }
            new Thread(Work) { IsBackground = true }.Start();
        }

        private void Work()
        {
            while (true)
            {
                Tuple<Action<object>, object> item;
                lock (_locker)
                {
                    if (_queue.Count == 0)
                    {
                        _running--;
                        return;
                    }
                    item = _queue.Dequeue();
                }
                item.Item1(item.Item2);
            }
        }
    }
}
