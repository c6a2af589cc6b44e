// Stands in for Microsoft.Phone.Scheduler: the app's scheduled actions (kept here, so that a test
// or the host can find them) and the background agent's base class, whose Invoke is the phone's
// side: it runs OnInvoke as the phone's scheduler does and reports whether the agent completed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Description { get; set; }

        public bool IsEnabled { get; internal set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name)
        {
        }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name)
        {
        }
    }

    public sealed class ResourceIntensiveTask : ScheduledTask
    {
        public ResourceIntensiveTask(string name) : base(name)
        {
        }
    }

    public class SchedulerServiceException : Exception
    {
    }

    public static class ScheduledActionService
    {
        private static readonly List<ScheduledAction> Actions = new List<ScheduledAction>();

        public static ScheduledAction Find(string name)
        {
            lock (Actions)
            {
                return Actions.FirstOrDefault(action => action.Name == name);
            }
        }

        /// <summary>An app may have one periodic and one resource-intensive task, as on the phone.</summary>
        public static void Add(ScheduledAction action)
        {
            lock (Actions)
            {
                if (Actions.Any(a => a.Name == action.Name))
                {
                    throw new InvalidOperationException("BNS Error: The action with the same name already exists.");
                }
                if (Actions.Any(a => a.GetType() == action.GetType()))
                {
                    throw new InvalidOperationException("BNS Error: The maximum number of ScheduledActions of this type have already been added.");
                }
                action.IsEnabled = true;
                Actions.Add(action);
            }
        }

        public static void Remove(string name)
        {
            lock (Actions)
            {
                if (Actions.RemoveAll(action => action.Name == name) == 0)
                {
                    throw new InvalidOperationException("BNS Error: The action does not exist.");
                }
            }
        }
    }

    public abstract class BackgroundAgent
    {
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();

        protected void NotifyComplete()
        {
            _completed.Set();
        }

        /// <summary>
        /// Stand-in, the phone's side: calls OnInvoke off the UI thread and waits as long as the
        /// phone lets an agent run (25 seconds) for NotifyComplete. An exception that escapes the
        /// agent ends the run, as a crash of the agent's process would; it is printed.
        /// </summary>
        internal bool Run(Action invoke)
        {
            _completed.Reset();
            var context = new AgentSynchronizationContext(_completed);
            context.Post(_ => invoke(), null);
            return _completed.Wait(TimeSpan.FromSeconds(25)) && context.Crash == null;
        }

        /// <summary>Runs the agent's continuations on the thread pool and catches what escapes them.</summary>
        private class AgentSynchronizationContext : SynchronizationContext
        {
            private readonly ManualResetEventSlim _ended;

            public AgentSynchronizationContext(ManualResetEventSlim ended)
            {
                _ended = ended;
            }

            public Exception Crash { get; private set; }

            public override void Post(SendOrPostCallback d, object state)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        d(state);
                    }
                    catch (Exception exception)
                    {
                        Crash = exception;
                        Console.Error.WriteLine("The background agent crashed: " + exception);
                        _ended.Set();
                    }
                });
            }
        }
    }

    public abstract class ScheduledTaskAgent : BackgroundAgent
    {
        protected ScheduledTaskAgent()
        {
            // The phone starts an agent in a process of its own, with an Application of its own.
            if (Application.Current == null)
            {
                new Application();
            }
        }

        protected abstract void OnInvoke(ScheduledTask task);

        /// <summary>Stand-in, the phone's side: runs the agent for the task; true when it completed.</summary>
        public bool Invoke(ScheduledTask task)
        {
            return Run(() => OnInvoke(task));
        }
    }
}
