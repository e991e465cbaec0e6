using System;
using System.Drawing;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelTemplates;
using RENRITIA.LabelApplications;
using Xunit;

// The service locator and the UI culture are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Does the host's part: composes the service locator over the project's assemblies and sets
    /// the printer and the media through the host's services.
    /// </summary>
    internal static class Host
    {
        public const float MinimumLength = 2.5f;

        public static void Start(ILabelInfo<IPaperInfo> media)
        {
            ServiceLocator.Initialize(typeof(LabelTemplateService).Assembly, typeof(BaseLabelApplication).Assembly);
            Service<IPrinterService>().CurrentPrinter = new Printer { MinimumLabelLength = MinimumLength };
            Service<IConsumableService>().CurrentLabelInfo = media;
        }

        public static T Service<T>()
        {
            return (ServiceLocator.Instance.CreateServiceFromInterface<T>().Value);
        }

        public static Lazy<ILabelApplication, ILabelApplicationMetadata> Export(string keyword)
        {
            return (Service<ILabelApplicationService>().AllLabelApplications.Single(a => a.Metadata.TemplateKeyword == keyword));
        }

        public static ILabelApplication App(string keyword)
        {
            return (Export(keyword).Value);
        }

        public static ContinuousLabelInfo Tape()
        {
            return (new ContinuousLabelInfo { SKU = "45013", ForegroundColor = Color.Blue });
        }

        public static LabelInfo DieCut(EPaperPlatform platform = EPaperPlatform.Standard)
        {
            return (new LabelInfo { SKU = "30252", ForegroundColor = Color.Red, PaperInfo = new PaperInfo { Platform = platform } });
        }
    }
}
