// Stand-in for the host program's service contracts: the export attributes, the service
// interfaces, the events and the label-application contracts that the project's code uses.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services
{
    /// <summary>
    /// Exports a service under the interface it implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DYMOServiceExportAttribute : ExportAttribute
    {
        public DYMOServiceExportAttribute(Type contractType)
            : base(contractType)
        {
        }
    }
}

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IDYMOEventService
    {
        TEvent GetEvent<TEvent>() where TEvent : class, new();
    }

    public interface ILabelService
    {
        ILabel<ILayoutManager> CurrentLabel { get; set; }

        void AddLabelObject(ILabelObject labelObject, ILabel<ILayoutManager> label);
    }

    public interface IConsumableService
    {
        ILabelInfo<IPaperInfo> CurrentLabelInfo { get; set; }
    }

    public class Printer
    {
        public float MinimumLabelLength { get; set; }
    }

    public interface IPrinterService
    {
        Printer CurrentPrinter { get; set; }
    }

    public interface IUndoService
    {
        IDisposable CreateTransaction(bool commitOnDispose);

        void InitializeStack();
    }

    public interface ILabelApplicationService
    {
        IEnumerable<Lazy<ILabelApplication, ILabelApplicationMetadata>> AllLabelApplications { get; }

        Lazy<ILabelApplication, ILabelApplicationMetadata> CurrentLabelApplication { get; set; }
    }

    public interface ILabelTemplateService
    {
        IEnumerableCollection<ILabel<ILayoutManager>> LabelTemplates { get; }

        void InitializeTemplates();

        IEnumerableCollection<ILabel<ILayoutManager>> GetTemplatesForAppAndLabel(string appKeyword, ILabelInfo<IPaperInfo> labelInfo, bool includeVertical = false);

        IEnumerableCollection<ILabel<ILayoutManager>> GetLabelTemplates(string appKeyword);
    }

    public interface IClipboardService
    {
    }

    public interface IFileService
    {
    }
}

namespace DYMO.CrossPlatform.Services.Events
{
    /// <summary>
    /// An event of the host's event service. Handlers run at once, on the publisher's thread, and
    /// may unsubscribe while the event is being published.
    /// </summary>
    public abstract class DYMOEvent<TPayload>
    {
        private readonly List<KeyValuePair<object, Action<TPayload>>> _subscribers = new List<KeyValuePair<object, Action<TPayload>>>();

        /// <summary>
        /// Returns the ticket that Unsubscribe takes.
        /// </summary>
        public object Subscribe(Action<TPayload> handler)
        {
            object ticket = new object();
            lock (this._subscribers)
            {
                this._subscribers.Add(new KeyValuePair<object, Action<TPayload>>(ticket, handler));
            }
            return (ticket);
        }

        public void Unsubscribe(object ticket)
        {
            lock (this._subscribers)
            {
                this._subscribers.RemoveAll(s => s.Key == ticket);
            }
        }

        public void Publish(TPayload payload, object sender = null, object state = null)
        {
            KeyValuePair<object, Action<TPayload>>[] subscribers;
            lock (this._subscribers)
            {
                subscribers = this._subscribers.ToArray();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber.Value(payload);
            }
        }
    }

    public class CurrentLabelObjectsChangedEvent : DYMOEvent<IEnumerableCollection<ILabelObject>>
    {
    }

    public class CurrentLabelChangedEvent : DYMOEvent<ILabel<ILayoutManager>>
    {
    }

    public class ConsumableChangedEvent : DYMOEvent<ILabelInfo<IPaperInfo>>
    {
    }
}

namespace DYMO.Application.AllPlatforms.Events
{
    using DYMO.CrossPlatform.Services.Events;

    public class StartWithTextEditEvent : DYMOEvent<Action>
    {
    }

    public class StartWithAddMenuEvent : DYMOEvent<bool>
    {
    }
}

namespace DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService
{
    public interface ILabelApplication
    {
        ILayoutManager CreateLayoutManager();

        ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo);

        void Initialize();

        void DesignInitialize();
    }

    public interface IDefaultLabel
    {
        void InitializeLabel(ILabel<ILayoutManager> label = null);

        void AddDefaultContent(ILabel<ILayoutManager> label);
    }

    /// <summary>
    /// The metadata of a label application, as its export attribute gives it.
    /// </summary>
    public interface ILabelApplicationMetadata
    {
        string Name { get; }

        Type ResourceType { get; }

        bool IsPrimary { get; }

        bool IsEnabled { get; }

        string Image { get; }

        int Order { get; }

        string TemplateKeyword { get; }

        bool HasTemplates { get; }
    }

    /// <summary>
    /// Exports a label application with its metadata; HasTemplates tells whether templates ship
    /// for it under its template keyword.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DYMOLabelApplicationExportAttribute : ExportAttribute, ILabelApplicationMetadata
    {
        public DYMOLabelApplicationExportAttribute(Type contractType, string name, Type resourceType, bool isPrimary, bool isEnabled, string image, int order, string templateKeyword, bool hasTemplates)
            : base(contractType)
        {
            this.Name = name;
            this.ResourceType = resourceType;
            this.IsPrimary = isPrimary;
            this.IsEnabled = isEnabled;
            this.Image = image;
            this.Order = order;
            this.TemplateKeyword = templateKeyword;
            this.HasTemplates = hasTemplates;
        }

        public string Name { get; }

        public Type ResourceType { get; }

        public bool IsPrimary { get; }

        public bool IsEnabled { get; }

        public string Image { get; }

        public int Order { get; }

        public string TemplateKeyword { get; }

        public bool HasTemplates { get; }
    }
}
