/*
 * Provides the simple label application, which builds a label holding one default text object and
 * makes it the label service's current label. InitializeLabel either creates a new label from the
 * current consumable and printer and adds the default text, or takes the label passed in
 * unchanged. It then sets that label as current and subscribes once to StartWithTextEditEvent. The
 * layout manager depends on whether the label info is continuous. That one-time subscription is
 * dropped after its first delivery, on the next InitializeLabel, or when events are unhooked.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Services.ServiceImplementations.PreferenceService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.Application.AllPlatforms.Events;
using System;
using DYMO.LabelTemplates.Resources.Localization;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator;

namespace RENRITIA.LabelApplications
{
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Simple", typeof(DYMO.LabelTemplates.Resources.Localization.LabelApps), true, true, "LabelApplication_simple.png", 1, "Simple", false)]
    public class SimpleContinuousLabelApplication : BaseLabelApplication, IDYMOCloneable, IDefaultLabel
    {
        /// <summary>
        /// A label passed in is used as it is, with no default content added.
        /// </summary>
        public void InitializeLabel(ILabel<ILayoutManager> label = null)
        {
            if (label == null)
            {
                label = LabelFactory.Create(this.ConsumableService.CurrentLabelInfo, this.CreateLayoutManager(), this.PrinterService.CurrentPrinter.MinimumLabelLength);

                // The new label becomes current this early only when the label service has none
                // yet; this happens before its default content is added.
                if (LabelService.CurrentLabel == null)
                {
                    LabelService.CurrentLabel = label;
                }

                this.AddDefaultContent(label);
            }

            // Clearing to null first means the next assignment is always a change from null, even
            // when label is already current, for example after the early assignment above.
            this.LabelService.CurrentLabel = null;
            this.LabelService.CurrentLabel = label;


            // A subscription from an earlier call that has not fired yet is dropped first. The
            // handler unsubscribes itself after its first run.
            UnsubscribeStartEvent();
            StartWithTextEditTicket = (EventService.GetEvent<StartWithTextEditEvent>().Subscribe(OnStartWithTextEdit));

        }

        public void AddDefaultContent(ILabel<ILayoutManager> label)
        {
            // The preference service supplies the default text object for this label info, and
            // AdjustDefaultLabelObject then applies the label info's foreground color for
            // continuous media.
            var textObject = ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value.GetDefaultLabelObject<ITextObject>(label.LabelInfo, true);
            AdjustDefaultLabelObject(label.LabelInfo, textObject);

            //From MAC team: rhbaa-4692 same as C++ and OSX code
            textObject.Layout.MinSize = new DYMOSize(0.125f, 0.125f);
            //Set this on default LabelObjects Manually 

            this.LabelService.AddLabelObject(textObject, label);
        }

        /// <summary>
        /// Does nothing when the label info is not continuous or the text object is null.
        /// </summary>
        private void AdjustDefaultLabelObject(ILabelInfo<IPaperInfo> labelInfo, ITextObject textObject)
        {
            var continuousInfo = labelInfo as IContinuousLabelInfo;
            if (continuousInfo != null && textObject != null)
            {
                //Set foreground color of text comes from media hub LBA-2719
                textObject.FormattedText.SetFontBrush(new DYMOSolidColorBrush(labelInfo.ForegroundColor));
            }
        }

        private object StartWithTextEditTicket { get; set; }

        /// <summary>
        /// Uses the consumable service's current label info to choose the layout.
        /// </summary>
        public override ILayoutManager CreateLayoutManager()
        {
            return this.CreateLayoutManager(this.ConsumableService.CurrentLabelInfo);
        }

        /// <summary>
        /// The is test is false for null, so null label info falls through to the dynamic layout
        /// manager, as does any non-continuous label info.
        /// </summary>
        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            // only continuous because we do not provide simple label for DCD
            if (labelInfo is IContinuousLabelInfo)
            {
                return LayoutManagerFactory.Create<IContinuousLayoutManager>();
            }

            return LayoutManagerFactory.Create<IDynamicLayoutManager>();
        }

        protected override void HookEvents()
        {
            base.HookEvents();

        }

        /// <summary>
        /// The action runs before the unsubscribe; if it throws, the subscription stays until the
        /// next InitializeLabel or UnHookEvents.
        /// </summary>
        private void OnStartWithTextEdit(Action action)
        {
            action();
            UnsubscribeStartEvent();
        }

        private void UnsubscribeStartEvent()
        {
            if (StartWithTextEditTicket != null)
            {
                EventService.GetEvent<StartWithTextEditEvent>().Unsubscribe(StartWithTextEditTicket);
                StartWithTextEditTicket = null;
            }
        }

        /// <summary>
        /// Also drops any pending start-event subscription, so Dispose removes it together with the
        /// base subscriptions.
        /// </summary>
        protected override void UnHookEvents()
        {
            base.UnHookEvents();
            UnsubscribeStartEvent();
        }

        /// <summary>
        /// Returns a fresh instance with no copied state; it resolves its services again on demand
        /// and has no subscriptions until Initialize is called.
        /// </summary>
        public object Clone()
        {
            return new SimpleContinuousLabelApplication();
        }
    }
}
