// Stand-in for the IxteTo.ActiveObject library, which no registry serves: an object whose work
// runs on a thread of its own, one call at a time.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace IxteTo.ActiveObject
{
    public abstract class ActiveObject : IDisposable
    {
        /// <summary>
        /// Runs the action on the object's thread and returns when it ends.
        /// </summary>
        public abstract void DoSync(Action action);

        public T DoSync<T>(Func<T> func)
        {
            T result = default(T);
            DoSync(() => { result = func(); });
            return result;
        }

        public abstract void Dispose();
    }

    public sealed class ActiveObjectOnThread : ActiveObject
    {
        private readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        private readonly Thread m_thread;

        public ActiveObjectOnThread(bool is_background, ApartmentState apartment)
        {
            m_thread = new Thread(() =>
            {
                foreach (var action in m_queue.GetConsumingEnumerable())
                    action();
            });
            m_thread.IsBackground = is_background;
            m_thread.SetApartmentState(apartment);
            m_thread.Start();
        }

        public override void DoSync(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                m_queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
        }

        /// <summary>
        /// Ends the thread once the calls already queued have run.
        /// </summary>
        public override void Dispose()
        {
            m_queue.CompleteAdding();
            m_thread.Join();
        }
    }
}
