/*
 * Provides the price tag label application, which adds only a layout manager choice and cloning to
 * the base. The parameterless CreateLayoutManager forwards the consumable service's current label
 * info to the overload, which picks the layout from the media type.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Services.ServiceImplementations.PreferenceService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelTemplates.Resources.Localization;

namespace RENRITIA.LabelApplications.ViewModels
{
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "PriceTag", typeof(DYMO.LabelTemplates.Resources.Localization.LabelApps), true, true, "LabelApplication_pricetag.png", 7, "PriceTag", true)]
    public class PriceTagLabelApplication : BaseLabelApplication, IDYMOCloneable
    {
        public override ILayoutManager CreateLayoutManager()
        {
            return CreateLayoutManager(this.ConsumableService.CurrentLabelInfo);
        }

        /// <summary>
        /// Continuous label info yields a growing dynamic layout manager; non-continuous label
        /// info, and null because the is test fails for it, yields a dynamic one.
        /// </summary>
        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            if (labelInfo is IContinuousLabelInfo)
            {
                return LayoutManagerFactory.Create<IGrowingDynamicLayoutManager>();
            }

            return LayoutManagerFactory.Create<IDynamicLayoutManager>();
        }

        /// <summary>
        /// Returns a new instance; no state is carried over from this one.
        /// </summary>
        public object Clone()
        {
            return new PriceTagLabelApplication();
        }
    }
}
