using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Implementations;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelTemplates.Resources.Localization;

namespace RENRITIA.LabelApplications.ViewModels
{
    /// <summary>
    /// Exports the veterinary label application. Its layout manager depends only on whether the
    /// label info is an IContinuousLabelInfo, which gets a growing dynamic layout manager, with a
    /// dynamic one otherwise. The no-argument overload takes the consumable service's current label
    /// info, and Clone builds a fresh instance.
    /// </summary>
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Veterinary", typeof(LabelApps), false, true, "", 11, "Veterinary", true)]
    public class VeterinaryLabelApplication : BaseLabelApplication, IDYMOCloneable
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

        public object Clone()
        {
            return (new VeterinaryLabelApplication());
        }
    }
}
