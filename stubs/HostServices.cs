// Stand-in for the host program's services: events, current label, media, printer, undo history,
// preferences and the list of label applications, as far as the project's code calls them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.PreferenceService
{
    public interface IPreferenceService
    {
        T GetDefaultLabelObject<T>(ILabelInfo<IPaperInfo> labelInfo, bool forNewLabel) where T : ILabelObject;
    }

    /// <summary>
    /// The preferred new object is a text object with one empty span in the UI culture's default
    /// font and a black brush.
    /// </summary>
    [DYMOServiceExport(typeof(IPreferenceService))]
    public class DYMOPreferenceService : IPreferenceService
    {
        public T GetDefaultLabelObject<T>(ILabelInfo<IPaperInfo> labelInfo, bool forNewLabel) where T : ILabelObject
        {
            var textObject = new TextObject();
            textObject.FormattedText.AllTextSpans.Add(new TextSpan
            {
                Text = string.Empty,
                FontInformation = new FontInformation { FontName = DYMOSystemFonts.Instance.GetDefaultFontFamilyName(CultureInfo.CurrentUICulture.Name) },
                Brush = new DYMOSolidColorBrush(Color.Black),
            });
            return ((T)(ILabelObject)textObject);
        }
    }
}

namespace DYMO.CrossPlatform.Services.ServiceImplementations.UndoService
{
    /// <summary>
    /// Each transaction disposed with commitOnDispose set is one step on the undo stack.
    /// </summary>
    [DYMOServiceExport(typeof(IUndoService))]
    public class DYMOUndoService : IUndoService
    {
        private readonly Stack<IDisposable> _steps = new Stack<IDisposable>();

        public int StepCount
        {
            get { return (this._steps.Count); }
        }

        public IDisposable CreateTransaction(bool commitOnDispose)
        {
            return (new Transaction(this, commitOnDispose));
        }

        public void InitializeStack()
        {
            this._steps.Clear();
        }

        private class Transaction : IDisposable
        {
            private readonly DYMOUndoService _owner;

            private readonly bool _commitOnDispose;

            public Transaction(DYMOUndoService owner, bool commitOnDispose)
            {
                this._owner = owner;
                this._commitOnDispose = commitOnDispose;
            }

            public void Dispose()
            {
                if (this._commitOnDispose)
                {
                    this._owner._steps.Push(this);
                }
            }
        }
    }
}

namespace DYMO.CrossPlatform.Services.Implementations
{
    /// <summary>
    /// Hands out one instance of each event type.
    /// </summary>
    [DYMOServiceExport(typeof(IDYMOEventService))]
    public class DYMOEventService : IDYMOEventService
    {
        private readonly ConcurrentDictionary<Type, object> _events = new ConcurrentDictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : class, new()
        {
            return ((TEvent)this._events.GetOrAdd(typeof(TEvent), t => new TEvent()));
        }
    }

    /// <summary>
    /// Holds the label being edited; a new current label is published as CurrentLabelChangedEvent.
    /// </summary>
    [DYMOServiceExport(typeof(ILabelService))]
    public class DYMOLabelService : ILabelService
    {
        private readonly IDYMOEventService _eventService;

        private ILabel<ILayoutManager> _currentLabel;

        [ImportingConstructor]
        public DYMOLabelService(IDYMOEventService eventService)
        {
            this._eventService = eventService;
        }

        public ILabel<ILayoutManager> CurrentLabel
        {
            get
            {
                return (this._currentLabel);
            }

            set
            {
                if (this._currentLabel != value)
                {
                    this._currentLabel = value;
                    this._eventService.GetEvent<CurrentLabelChangedEvent>().Publish(value);
                }
            }
        }

        public void AddLabelObject(ILabelObject labelObject, ILabel<ILayoutManager> label)
        {
            label.LayoutManager.LabelObjects.Add(labelObject);
        }
    }

    /// <summary>
    /// Holds the media in the printer; the host setting it publishes ConsumableChangedEvent.
    /// </summary>
    [DYMOServiceExport(typeof(IConsumableService))]
    public class DYMOConsumableService : IConsumableService
    {
        private readonly IDYMOEventService _eventService;

        private ILabelInfo<IPaperInfo> _currentLabelInfo;

        [ImportingConstructor]
        public DYMOConsumableService(IDYMOEventService eventService)
        {
            this._eventService = eventService;
        }

        public ILabelInfo<IPaperInfo> CurrentLabelInfo
        {
            get
            {
                return (this._currentLabelInfo);
            }

            set
            {
                this._currentLabelInfo = value;
                this._eventService.GetEvent<ConsumableChangedEvent>().Publish(value);
            }
        }
    }

    [DYMOServiceExport(typeof(IPrinterService))]
    public class DYMOPrinterService : IPrinterService
    {
        public Printer CurrentPrinter { get; set; }
    }

    /// <summary>
    /// Imports every exported label application; the host sets the current one.
    /// </summary>
    [DYMOServiceExport(typeof(ILabelApplicationService))]
    public class DYMOLabelApplicationService : ILabelApplicationService
    {
        [ImportMany(typeof(ILabelApplication))]
        public IEnumerable<Lazy<ILabelApplication, ILabelApplicationMetadata>> AllLabelApplications { get; set; }

        public Lazy<ILabelApplication, ILabelApplicationMetadata> CurrentLabelApplication { get; set; }
    }
}
