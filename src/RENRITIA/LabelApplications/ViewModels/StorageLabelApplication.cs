using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Implementations;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelTemplates.Resources.Localization;

namespace RENRITIA.LabelApplications.ViewModels
{
    /// <summary>
    /// Exports the storage label application and chooses a layout manager by label info type.
    /// IContinuousLabelInfo yields a growing dynamic layout manager, and every other kind yields a
    /// dynamic layout manager. The overload without arguments uses the current consumable label
    /// info.
    /// </summary>
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Storage", typeof(LabelApps), true, true, "LabelApplication_storage.png", 3, "Storage", true)]
    public class StorageLabelApplication : BaseLabelApplication, IDYMOCloneable
    {
        public override ILayoutManager CreateLayoutManager()
        {
            return (CreateLayoutManager(ConsumableService.CurrentLabelInfo));
        }

        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            if (labelInfo is IContinuousLabelInfo)
            {
                return (LayoutManagerFactory.Create<IGrowingDynamicLayoutManager>());
            }
            else
            {
                return (LayoutManagerFactory.Create<IDynamicLayoutManager>());
            }
        }

        /// <summary>
        /// Returns a new instance rather than copying fields, so nothing set on this object carries
        /// over to the clone.
        /// </summary>
        public object Clone()
        {
            return (new StorageLabelApplication());
        }
    }
}
