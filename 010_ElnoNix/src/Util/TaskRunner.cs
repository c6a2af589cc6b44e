/*
 * Runs asynchronous operations one after another: each NextAsync call chains its work after the
 * last queued task, so operations start in call order. The lock guards that shared tail task, and
 * each caller gets back the task for its own operation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElnoNix.Util
{
    class TaskRunner<T>
    {
        private Task<T> task;
        private object taskLock = new Object();

        internal Task<T> NextAsync(Func<Task<T>> next)
        {
            lock (taskLock)
            {
                if (task == null)
                {
                    task = next();
                    return task;
                }

                // The antecedent's result and outcome are ignored, so a faulted or cancelled
                // earlier operation still lets this one run.
                Func<Task<T>, Task<T>> taskFunc = (Task<T> antecedent) =>
                {
                    return next();
                };

                try
                {
                    // Without a synchronization context the continuation uses the default
                    // scheduler; otherwise it resumes on the caller's context.
                    if (SynchronizationContext.Current == null)
                    {
                        Logger.Debug("NextAsync called off the main thread, Schdeduling will not use the current synchronization context");
                        task = task.ContinueWith(taskFunc).Unwrap();
                    }
                    else
                    {
                        task = task.ContinueWith(taskFunc, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
                    }
                }
                catch (ObjectDisposedException ode)
                {
                    Logger.Info(ode.Message);
                    Logger.Verbose(ode.StackTrace);
                    // If chaining fails this way, the operation starts at once instead of waiting.
                    task = next();
                }
                catch (ArgumentNullException an)
                {
                    Logger.Info(an.Message);
                    Logger.Verbose(an.StackTrace);
                }
            }
            return task;
        }
    }
}
