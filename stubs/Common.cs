// Stand-in for the host program's common library: the collection, cloning, threading, property
// notification and service-locator types that the label applications and the template service use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading;
using DYMO.CrossPlatform.Services;

namespace DYMO.CrossPlatform.Common
{
    public interface IEnumerableCollection<T> : IEnumerable<T>
    {
    }

    public class EnumerableCollection<T> : List<T>, IEnumerableCollection<T>
    {
    }
}

namespace DYMO.CrossPlatform.Common.Interfaces
{
    public interface IDYMOCloneable
    {
        object Clone();
    }

    public interface IThreadHelper
    {
        void StartThread(Action action, int priority);

        void Join();
    }

    /// <summary>
    /// Runs one action on a new background thread; the priority is read as a ThreadPriority.
    /// Non-shared, so every lookup gets a new helper.
    /// </summary>
    [DYMOServiceExport(typeof(IThreadHelper))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ThreadHelper : IThreadHelper
    {
        private Thread _thread;

        public void StartThread(Action action, int priority)
        {
            this._thread = new Thread(action.Invoke) { IsBackground = true, Priority = (ThreadPriority)priority };
            this._thread.Start();
        }

        public void Join()
        {
            this._thread?.Join();
        }
    }
}

namespace DYMO.CrossPlatform.Common.MVVM
{
    public abstract class BasePropertyNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and raises PropertyChanged; returns false and raises nothing when the
        /// value is unchanged.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return (false);
            }

            field = value;
            this.OnPropertyChanged(propertyName);
            return (true);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    /// Hands out the exports of the assemblies the host composed it with. Initialize starts a new,
    /// thread-safe container each time it is called.
    /// </summary>
    public class ServiceLocator
    {
        private readonly CompositionContainer _container;

        private ServiceLocator(CompositionContainer container)
        {
            this._container = container;
        }

        public static ServiceLocator Instance { get; private set; }

        /// <summary>
        /// Composes the given assemblies together with this one, which holds the host's services.
        /// </summary>
        public static void Initialize(params Assembly[] assemblies)
        {
            var catalog = new AggregateCatalog(assemblies.Append(typeof(ServiceLocator).Assembly).Distinct().Select(a => new AssemblyCatalog(a)));
            Instance = new ServiceLocator(new CompositionContainer(catalog, true));
        }

        public Lazy<T> CreateServiceFromInterface<T>()
        {
            return (this._container.GetExport<T>());
        }

        public T CreateTypeFromInterface<T>()
        {
            return (this._container.GetExportedValue<T>());
        }
    }
}
