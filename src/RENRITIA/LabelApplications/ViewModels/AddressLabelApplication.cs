/*
 * Provides the address label application, which differs from the base only in its layout manager
 * choice and in how it clones. The parameterless CreateLayoutManager reads the consumable
 * service's current label info and passes it to the overload.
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
    [DYMOLabelApplicationExport(typeof(ILabelApplication), "Address", typeof(DYMO.LabelTemplates.Resources.Localization.LabelApps), true, true, "LabelApplication_mailing.png", 4, "Address", true)]
    public class AddressLabelApplication : BaseLabelApplication, IDYMOCloneable
    {
        public override ILayoutManager CreateLayoutManager()
        {
            return CreateLayoutManager(ConsumableService.CurrentLabelInfo);
        }

        /// <summary>
        /// Unlike the other applications, the choice rests on the paper platform rather than on
        /// continuous media: TwinTurboInline paper gets a growing dynamic layout, and all other
        /// paper gets a dynamic one. A null labelInfo or PaperInfo throws here.
        /// </summary>
        public override ILayoutManager CreateLayoutManager(ILabelInfo<IPaperInfo> labelInfo)
        {
            if (labelInfo.PaperInfo.Platform == EPaperPlatform.TwinTurboInline)
            {
                return LayoutManagerFactory.Create<IGrowingDynamicLayoutManager>();
            }
            else
            {
                return LayoutManagerFactory.Create<IDynamicLayoutManager>();
            }
        }
        /// <summary>
        /// Returns a new instance; no state is copied.
        /// </summary>
        public object Clone()
        {
            return new AddressLabelApplication();
        }
    }
}
