/*
 * Provides the shared base for label applications: services fetched on demand, a
 * current-label-object property that announces selection changes, and subscriptions to label and
 * consumable change events. Each service property asks the service locator on first read and
 * caches the result, so later reads reuse that instance. Initialize subscribes through HookEvents,
 * and Dispose unsubscribes through UnHookEvents and then clears the current label object.
 * Subclasses must supply CreateLayoutManager and may override the hook methods and handlers,
 * calling the base versions so the label and consumable subscriptions are still made and removed.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator;

namespace RENRITIA.LabelApplications
{
    public abstract class BaseLabelApplication : BasePropertyNotify, ILabelApplication, IDisposable
    {
        #region Base implementation
        /// <summary>
        /// By default the label info is ignored and the parameterless overload decides; the
        /// subclasses shown override both, with their parameterless form passing the consumable
        /// service's current label info into this overload.
        /// </summary>
        public virtual ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            return this.CreateLayoutManager();
        }

        public abstract ILayoutManager CreateLayoutManager();
        #endregion Base implementation
        #region Service properties

        /// <summary>
        /// Resolved from the service locator on first read and cached in _eventService; because the
        /// check is for null, a locator that returns null is asked again on every read. The other
        /// service properties below follow the same pattern.
        /// </summary>
        protected IDYMOEventService EventService
        {
            get
            {
                if (this._eventService == null)
                {
                    this._eventService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }

                return this._eventService;
            }
        }

        protected IClipboardService ClipboardService
        {
            get
            {
                if (this._clipboardService == null)
                {
                    this._clipboardService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IClipboardService>().Value;
                }

                return this._clipboardService;
            }
        }

        protected IConsumableService ConsumableService
        {
            get
            {
                if (this._consumableService == null)
                {
                    this._consumableService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IConsumableService>().Value;
                }

                return this._consumableService;
            }
        }

        protected IFileService FileService
        {
            get
            {
                if (this._fileService == null)
                {
                    this._fileService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IFileService>().Value;
                }

                return this._fileService;
            }
        }

        protected ILabelService LabelService
        {
            get
            {
                if (this._labelService == null)
                {
                    this._labelService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value;
                }

                return this._labelService;
            }
        }

        protected IPrinterService PrinterService
        {
            get
            {
                if (this._printerService == null)
                {
                    this._printerService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value;
                }

                return this._printerService;
            }
        }

        protected IUndoService UndoService
        {
            get
            {
                if (this._undoService == null)
                {
                    this._undoService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;
                }

                return this._undoService;
            }
        }

        protected ILabelApplicationService LabelAppService
        {
            get
            {
                if (this._applicationService == null)
                {
                    this._applicationService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<ILabelApplicationService>().Value;
                }

                return this._applicationService;
            }
        }

        protected ILabelTemplateService LabelTemplateService
        {
            get
            {
                if (this._labelTemplateService == null)
                {
                    this._labelTemplateService = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<ILabelTemplateService>().Value;
                }

                return this._labelTemplateService;
            }
        }

        #endregion
        #region Private member variables

        /// <summary>
        /// Backing fields for the service properties; null means the service has not been resolved
        /// yet.
        /// </summary>
        private IDYMOEventService _eventService;

        private IClipboardService _clipboardService;

        private IConsumableService _consumableService;
        
        private IFileService _fileService;
        
        private ILabelService _labelService;
        
        private IPrinterService _printerService;

        private IUndoService _undoService;

        private ILabelApplicationService _applicationService;

        private ILabelTemplateService _labelTemplateService;

        #endregion Private member variables
        #region BasePropertyNotify properties

        private ILabelObject _labelObject;

        /// <summary>
        /// SetField returns false when the value is unchanged, so assigning the same object
        /// publishes nothing. On a real change, subscribers receive a collection holding the new
        /// object, or an empty collection when it was set to null.
        /// </summary>
        public ILabelObject CurrentLabelObject
        {
            get
            {
                return this._labelObject;
            }

            set
            {
                if (!SetField(ref this._labelObject, value, "CurrentLabelObject"))
                {
                    return;
                }

                var currentObjects = new EnumerableCollection<ILabelObject>();

                if (_labelObject != null)
                {
                    currentObjects.Add(_labelObject);
                }

                this.EventService.GetEvent<CurrentLabelObjectsChangedEvent>().Publish(currentObjects, null, null);
            }
        }

        /// <summary>
        /// Nothing is stored here; the value is read from the label service, so its PropertyChanged
        /// notification comes from HandleLabelChangedEvent rather than from a setter.
        /// </summary>
        public ILabel<ILayoutManager> CurrentLabel
        {
            get
            {
                return this.LabelService.CurrentLabel;
            }
        }
        #endregion BasePropertyNotify properties
        #region ILabelApplication members

        /// <summary>
        /// Until this runs, neither label changes nor consumable changes reach this instance.
        /// </summary>
        public void Initialize()
        {
            this.HookEvents();
        }

        public virtual void DesignInitialize()
        {
        }

        #endregion ILabelApplication members
        #region Event stuff

        /// <summary>
        /// Tokens returned by Subscribe; UnHookEvents passes each back to Unsubscribe and then
        /// nulls it, so a second UnHookEvents call does nothing.
        /// </summary>
        private object LabelChangedTicket { get; set; }

        private object ConsumableChangedTicket { get; set; }

        /// <summary>
        /// Overrides should call this base version, or the label and consumable handlers never run
        /// and the tickets stay null.
        /// </summary>
        protected virtual void HookEvents()
        {
            this.LabelChangedTicket = this.EventService.GetEvent<CurrentLabelChangedEvent>().Subscribe(this.HandleLabelChangedEvent);

            this.ConsumableChangedTicket = this.EventService.GetEvent<ConsumableChangedEvent>().Subscribe(this.HandleConsumableChangedEvent);
        }

        protected virtual void UnHookEvents()
        {
            if (this.LabelChangedTicket != null)
            {
                this.EventService.GetEvent<CurrentLabelChangedEvent>().Unsubscribe(this.LabelChangedTicket);

                this.LabelChangedTicket = null;
            }

            if (this.ConsumableChangedTicket != null)
            {
                this.EventService.GetEvent<ConsumableChangedEvent>().Unsubscribe(this.ConsumableChangedTicket);

                this.ConsumableChangedTicket = null;
            }
        }

        /// <summary>
        /// The new label is ignored here because CurrentLabel always reads the label service;
        /// raising the notification is enough for bindings to fetch it again.
        /// </summary>
        protected virtual void HandleLabelChangedEvent(ILabel<ILayoutManager> label)
        {
            // label changes; update current label for lableobjectmodel2dop sample
            this.OnPropertyChanged("CurrentLabel");
        }

        /// <summary>
        /// The event is ignored when there is no current label info or no current label. Otherwise
        /// the new label info is assigned inside an undo transaction, and the using block ends that
        /// transaction even when the assignment throws an ArgumentException, which is swallowed.
        /// </summary>
        protected virtual void HandleConsumableChangedEvent(ILabelInfo<IPaperInfo> labelInfo)
        {
            // ticket 23873, when CurrentLabelContent in main window does not exist wait for it 
            // to be set using registration then change LabelInfo 
            if (this.ConsumableService.CurrentLabelInfo != null && this.CurrentLabel != null)
            {
                using (this.UndoService.CreateTransaction(true))
                {
                    try
                    {
                        //LBA-1517 there are times when an appication 
                        //uses a different label than the label info 
                        //throws an exception here so I wrapped in a try catch
                        //and fixed the imported issue
                        this.CurrentLabel.LabelInfo = labelInfo;
                    }
                    catch (ArgumentException)
                    {
                    }

                }
            }
        }

        #endregion

        #region IDisposable stuff

        /// <summary>
        /// Unhooks first, then clears CurrentLabelObject through its setter; if an object was
        /// selected, an empty CurrentLabelObjectsChangedEvent is published.
        /// </summary>
        public void Dispose()
        {
            this.UnHookEvents();

            this.CurrentLabelObject = null;
        }
        #endregion
    }
}
