/*
 * Registers the shipping label application through its export attribute and supplies its layout
 * managers. A continuous label info gets a growing dynamic layout manager; any other label info
 * gets a dynamic one. The parameterless overload passes the consumable service's current label
 * info, and Clone returns a new instance without copying any state.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Implementations;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelTemplates.Resources.Localization;

namespace RENRITIA.LabelApplications.ViewModels
{
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Shipping", typeof(LabelApps), false, true, "LabelApplication_shipping.png", 5, "Shipping", true)]
    public class ShippingLabelApplication : BaseLabelApplication, IDYMOCloneable
    {
        public override ILayoutManager CreateLayoutManager()
        {
            return (CreateLayoutManager(ConsumableService.CurrentLabelInfo));
        }

        public override ILayoutManager CreateLayoutManager(ILabelInfo <IPaperInfo> labelInfo)
        {
            if (labelInfo is IContinuousLabelInfo)
            {
                return (LayoutManagerFactory.Create<IGrowingDynamicLayoutManager>());
            }
            else
            {
                return ( LayoutManagerFactory.Create<IDynamicLayoutManager>());
            }
        }

        public object Clone()
        {
            return (new ShippingLabelApplication());
        }
    }
}
