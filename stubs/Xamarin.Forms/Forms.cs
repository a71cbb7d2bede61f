// Stand-in for Xamarin.Forms (not served here; no Android or iOS workload): the application, the device's main
// thread and the dependency service, with only the members that eGazette, its head and its tests call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        public static Application Current { get; private set; }
        public Page MainPage { get; set; }

        public Application()
        {
            Current = this;
        }
    }

    public static class Forms
    {
        internal static MainThread Loop;

        // The head's Forms.Init: the calling thread becomes the device's main thread.
        public static void Init(string runtimePlatform)
        {
            Device.RuntimePlatform = runtimePlatform;
            SynchronizationContext.SetSynchronizationContext(Loop = new MainThread());
        }

        // Runs the main thread's work until none is queued and no handler or page is still awaiting.
        public static void RunUntilIdle() => Loop.RunUntilIdle();
    }

    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback work, object state)> queue = new();
        int pending;

        public override void Post(SendOrPostCallback work, object state) => queue.Add((work, state));
        public override void OperationStarted() => Interlocked.Increment(ref pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref pending);

        public void RunUntilIdle()
        {
            while (pending > 0 || queue.Count > 0)
            {
                if (!queue.TryTake(out var next, TimeSpan.FromSeconds(30)))
                    throw new TimeoutException("the main thread waited 30 s for work that was still pending");
                next.work(next.state);
            }
        }
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string UWP = "UWP";
        public static string RuntimePlatform { get; internal set; }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            var done = new TaskCompletionSource();
            Forms.Loop.Post(async _ => { await funcTask(); done.SetResult(); }, null);
            return done.Task;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new();

        // One instance for the app, of the class that an assembly registers with [assembly: Dependency(typeof(...))].
        public static T Get<T>() where T : class
        {
            if (!instances.TryGetValue(typeof(T), out var instance))
                instances[typeof(T)] = instance = Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(assembly => assembly.GetCustomAttributes<DependencyAttribute>())
                    .First(registered => typeof(T).IsAssignableFrom(registered.Implementor)).Implementor);
            return (T)instance;
        }
    }
}
