using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Services.ServiceImplementations.PreferenceService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.Application.AllPlatforms.Events;
using DYMO.LabelTemplates.Resources.Localization;
using System;
using System.Linq;

namespace RENRITIA.LabelApplications.ViewModels
{
    /// <summary>
    /// Empty template. It adds no default content and resets undo history when a label is loaded.
    /// </summary>
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Blank", typeof(DYMO.LabelTemplates.Resources.Localization.LabelApps), true, true, "LabelApplication_blank.png", 13, "Blank", false)]
    public class BlankLabelApplication : BaseLabelApplication, IDYMOCloneable, IDefaultLabel
    {
        /// <summary>
        /// Unlike the Simple template, a new label stays empty here.
        /// </summary>
        public void InitializeLabel(ILabel<ILayoutManager> label = null)
        {
            if (label == null) 
            { 
                label = LabelFactory.Create(this.ConsumableService.CurrentLabelInfo, this.CreateLayoutManager(), this.PrinterService.CurrentPrinter.MinimumLabelLength);
            }

            // Null first forces a change notification even if label is already current.
            this.LabelService.CurrentLabel = null;
            this.LabelService.CurrentLabel = label;
            // Clears undo history after the label swap, so the load itself cannot be undone.
            UndoService.InitializeStack();
        }

        public void AddDefaultContent(ILabel<ILayoutManager> label)
        {

        }

        public override ILayoutManager CreateLayoutManager()
        {
            return this.CreateLayoutManager(this.ConsumableService.CurrentLabelInfo);
        }

        /// <summary>
        /// Tape uses a growing dynamic layout; any other media uses a dynamic layout.
        /// </summary>
        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            if (labelInfo is IContinuousLabelInfo)
            {
                //LBA-2924 Tape cuts off print immediately, media hub Growing layout for blank label
                return LayoutManagerFactory.Create<IGrowingDynamicLayoutManager>();
            }

            return LayoutManagerFactory.Create<IDynamicLayoutManager>();
        }
        
        /// <summary>
        /// Requires a current label. Fires the add menu only when the label has no objects.
        /// </summary>
        public override void DesignInitialize()
        {
            base.DesignInitialize();
            
            //LBA-2652 needs to fire the event only for a new blank label not for label loaded
            //with something on the Label so we check if there is anything on the label
            //if nothing is there we fire the event
            if (this.LabelService.CurrentLabel.LayoutManager.LabelObjects.Count() == 0) 
            {
                EventService.GetEvent<StartWithAddMenuEvent>().Publish(true);
            }
        }

        public object Clone()
        {
            return new BlankLabelApplication();
        }


    }
}
