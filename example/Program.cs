// Does the host program's part, and no more: composes the service locator with the project's two
// assemblies, sets a printer and the media, and runs the label application that is asked for.
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using DYMO.Application.AllPlatforms.Events;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelTemplates;
using RENRITIA.LabelApplications;

namespace Example
{
    /// <summary>
    /// Runs one label application from the command line and prints the labels it produces, for a
    /// keyword, a media name and an optional UI culture.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Returns 1 after printing the usage text when the keyword or the media name is missing or
        /// unknown, and 0 once the labels are printed.
        /// </summary>
        public static int Main(string[] args)
        {
            // Must run before any Service call, because Instance stays null until it does; the
            // locator also adds its own assembly with the host's services.
            ServiceLocator.Initialize(typeof(LabelTemplateService).Assembly, typeof(BaseLabelApplication).Assembly);
            var applicationService = Service<ILabelApplicationService>();
            // Sorted by Metadata.Order, so both the keyword list in the usage text and the listing
            // below follow that order.
            var applications = applicationService.AllLabelApplications.OrderBy(a => a.Metadata.Order).ToList();
            // The args.Length check means a keyword alone, without a media name, matches nothing,
            // so the usage text is printed. The keyword comparison is exact and case-sensitive.
            var application = applications.FirstOrDefault(a => args.Length > 1 && a.Metadata.TemplateKeyword == args[0]);
            ILabelInfo<IPaperInfo> media = args.Length > 1 ? Media(args[1]) : null;
            if (application == null || media == null)
            {
                Console.WriteLine("usage: dotnet run --project example -- <keyword> tape|label|twinturbo [culture]");
                Console.WriteLine("keywords: " + string.Join(", ", applications.Select(a => a.Metadata.TemplateKeyword)));
                return (1);
            }

            // The printer and the media are set before the application is initialized; setting the
            // media also publishes ConsumableChangedEvent.
            Service<IPrinterService>().CurrentPrinter = new Printer { MinimumLabelLength = 1f };
            Service<IConsumableService>().CurrentLabelInfo = media;
            if (args.Length > 2)
            {
                CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(args[2]);
            }

            foreach (var a in applications)
            {
                // Looks up the resource named by Metadata.Name in the application's resource type,
                // in the UI culture set above.
                Console.WriteLine("{0,2} {1}: {2}", a.Metadata.Order, a.Metadata.TemplateKeyword, new ResourceManager(a.Metadata.ResourceType).GetString(a.Metadata.Name));
            }

            applicationService.CurrentLabelApplication = application;
            application.Value.Initialize();
            if (application.Value is IDefaultLabel defaultLabel)
            {
                // Subscribed before InitializeLabel, so the event is printed if publishing it is
                // part of building the empty label; the payload is ignored.
                Service<IDYMOEventService>().GetEvent<StartWithAddMenuEvent>().Subscribe(show => Console.WriteLine("The add menu opens for the empty label."));
                defaultLabel.InitializeLabel();
                application.Value.DesignInitialize();
                // Prints the label that the application made the label service's current label.
                Print(Service<ILabelService>().CurrentLabel);
            }
            else
            {
                var templateService = Service<ILabelTemplateService>();
                // Called before LabelTemplates is read.
                templateService.InitializeTemplates();
                foreach (var label in templateService.LabelTemplates)
                {
                    Print(label);
                }
            }
            return (0);
        }

        /// <summary>
        /// Takes the Lazy's Value, so the service is created on its first request.
        /// </summary>
        private static T Service<T>()
        {
            return (ServiceLocator.Instance.CreateServiceFromInterface<T>().Value);
        }

        /// <summary>
        /// Returns null for any other name, which sends Main to the usage text. The name twinturbo
        /// gives the same SKU as label, on the TwinTurboInline platform.
        /// </summary>
        private static ILabelInfo<IPaperInfo> Media(string name)
        {
            switch (name)
            {
                case "tape":
                    return (new ContinuousLabelInfo { SKU = "45013" });
                case "label":
                    return (new LabelInfo { SKU = "30252" });
                case "twinturbo":
                    return (new LabelInfo { SKU = "30252", PaperInfo = new PaperInfo { Platform = EPaperPlatform.TwinTurboInline } });
            }
            return (null);
        }

        private static void Print(ILabel<ILayoutManager> label)
        {
            // A label without a description is printed as "New label".
            Console.WriteLine("{0}: {1} on {2} {3}", label.Description ?? "New label", label.LayoutManager.GetType().Name, label.LabelInfo.GetType().Name, label.LabelInfo.SKU);
            // Only text objects are listed, one line for each of their spans.
            foreach (ITextObject textObject in label.LayoutManager.LabelObjects.OfType<ITextObject>())
            {
                foreach (TextSpan span in textObject.FormattedText.AllTextSpans)
                {
                    Console.WriteLine("  \"{0}\" in {1}", span.Text, span.FontInformation.FontName);
                }
            }
        }
    }
}
