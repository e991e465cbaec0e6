/*
 * Provides the barcode label application, which adds only a layout manager choice and cloning to
 * the base. The parameterless CreateLayoutManager passes the consumable service's current label
 * info to the overload, which picks the layout by media type.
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
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Barcode", typeof(DYMO.LabelTemplates.Resources.Localization.LabelApps), true, true, "LabelApplication_barcode.png", 8, "Barcode", true)]
    public class BarcodeLabelApplication : BaseLabelApplication, IDYMOCloneable
    {
        public override ILayoutManager CreateLayoutManager()
        {
            return CreateLayoutManager(ConsumableService.CurrentLabelInfo);
        }

        /// <summary>
        /// Continuous label info gets a continuous layout manager; any other label info, including
        /// null (since the is test is false for it), gets a dynamic one.
        /// </summary>
        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            if (labelInfo is IContinuousLabelInfo)
            {
                return LayoutManagerFactory.Create<IContinuousLayoutManager>();
            }

            return LayoutManagerFactory.Create<IDynamicLayoutManager>();
        }

        /// <summary>
        /// Returns a new instance with no copied state.
        /// </summary>
        public object Clone()
        {
            return new BarcodeLabelApplication();
        }
    }
}
