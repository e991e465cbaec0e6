/*
 * Loads label templates stored as XML manifest resources in this assembly, caches them per label
 * application's template keyword, and hands out clones of them. InitializeTemplates starts one
 * background thread that fills the cache for every application. Both public getters first Join
 * that thread, when one was started, and then load a missing keyword on demand, so the cache is
 * filled before it is read. GetTemplatesForAppAndLabel localizes each clone's text spans, may swap
 * their font for the UI culture, and rebuilds each clone with the matching application's layout
 * manager for the given label info. GetLabelTemplates returns plain clones, and the helper
 * services are resolved from the service locator on first use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using System.Reflection;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services;
using System.Globalization;
using DYMO.LabelTemplates.Resources.Localization;
using System;
using DYMO.LabelAPI.Helpers;


namespace DYMO.LabelTemplates
{
    [DYMOServiceExport(typeof(ILabelTemplateService))]
    public class LabelTemplateService : ILabelTemplateService
    {
        /// <summary>
        /// Maps a template keyword to the parsed templates for it. The public getters return only
        /// clones of these entries, never the entries themselves. A keyword is added once, and only
        /// when an application with that keyword exists.
        /// </summary>
        private Dictionary<string, List<ILabel<ILayoutManager>>> _allTemplates = new Dictionary<string, List<ILabel<ILayoutManager>>>();

        /// <summary>
        /// Stays null until InitializeTemplates runs. While it is null, the getters do not wait and
        /// load keywords themselves.
        /// </summary>
        private IThreadHelper _templateThread;

        /// <summary>
        /// The keyword is empty when no label application is current, and LabelTemplates then
        /// returns no templates.
        /// </summary>
        private string TemplateKeyword
        {
            get
            {
                if (ApplicationService.CurrentLabelApplication != null)
                {
                    return (ApplicationService.CurrentLabelApplication.Metadata.TemplateKeyword);
                }
                return (string.Empty);
            }
        }


        // services
        #region Services

        IDYMOEventService _eventService;

        /// <summary>
        /// This property and the service properties below each resolve their interface from the
        /// service locator on first access and keep it in the backing field for later calls.
        /// </summary>
        private IDYMOEventService EventService
        {
            get
            {
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return (_eventService);
            }
        }

        private ILabelApplicationService _applicationService;

        private ILabelApplicationService ApplicationService
        {
            get
            {
                if (_applicationService == null)
                {
                    _applicationService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelApplicationService>().Value;
                }
                return (_applicationService);
            }
        }


        private IConsumableService _consumableService;

        private IConsumableService ConsumableService
        {
            get
            {
                if (_consumableService == null)
                {
                    _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<IConsumableService>().Value;
                }
                return (_consumableService);
            }
        }


        private IUndoService _undoService;

        private IUndoService UndoService
        {
            get
            {
                if (_undoService == null)
                {
                    _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;
                }
                return (_undoService);
            }
        }


        private IPrinterService _printerService;

        private IPrinterService PrinterService
        {
            get
            {
                if (_printerService == null)
                {
                    _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value;
                }
                return (_printerService);
            }
        }
        #endregion

        #region Publics

        public void InitializeTemplates()
        {
            if (_templateThread == null)
            {
                _templateThread = ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>();
                // Runs LoadAllTemplates through the thread helper. Later calls do nothing, because
                // the field is already set.
                _templateThread.StartThread(LoadAllTemplates, 2);
            }
        }

        public IEnumerableCollection<ILabel<ILayoutManager>> LabelTemplates
        {
            get
            {
                // With no current application, this returns an empty collection without waiting
                // for the background load.
                if (string.IsNullOrEmpty(TemplateKeyword))
                {
                    return (new EnumerableCollection<ILabel<ILayoutManager>>());
                }
                // Uses the current application's keyword and the consumable service's current
                // label info.
                return (GetTemplatesForAppAndLabel(TemplateKeyword, CurrentLabelInfo));
            }
        }


        public IEnumerableCollection<ILabel<ILayoutManager>> GetTemplatesForAppAndLabel(string appKeyword, ILabelInfo<IPaperInfo> labelInfo, bool includeVertical = false)
        {
            if (_templateThread != null)
            {
                // Waits for the background loader before the cache is checked, so this call does
                // not add a keyword that the loader is also adding.
                _templateThread.Join();
            }

            if (!_allTemplates.ContainsKey(appKeyword))
            {
                // Loads on demand, for example when InitializeTemplates was never called. An
                // unknown keyword adds nothing, and the First() call below then throws.
                LoadTemplatesForApp(appKeyword);
            }
            // now reverse resolve templates
            EnumerableCollection<ILabel<ILayoutManager>> templates = new EnumerableCollection<ILabel<ILayoutManager>>();

            // get active application - it creates the layout manager for each template
            var app = ApplicationService.AllLabelApplications.Where(p => p.Metadata.TemplateKeyword == appKeyword).First();

            // Each cached original is cloned, so the text and font edits below never reach the
            // cache.
            foreach (var template in _allTemplates[appKeyword])
            {
                    ILabel<ILayoutManager> label = template.Clone() as ILabel<ILayoutManager>;
                    ReplaceResources(label);

                    //logo doesn't show properly for vertical labels
                      if (includeVertical || template.Orientation != ELabelOrientation.Vertical || !template.LabelInfo.SKU.IsDowStorageLabel() || template.Description.Contains("Noday"))
                    {
                        // The filter above keeps a template if any one of four tests passes. For
                        // example, a vertical template whose SKU passes IsDowStorageLabel and
                        // whose description lacks "Noday" is dropped unless includeVertical is
                        // true. Each kept template gets its own new layout manager, built by the
                        // application for labelInfo.
                        var lm = app.Value.CreateLayoutManager(labelInfo);
                        // The clone is rebuilt against the new layout manager and label info,
                        // using the current printer's minimum label length.
                        templates.Add(LabelFactory.CreateLabelFromExistingLabel(label, lm, labelInfo, PrinterService.CurrentPrinter.MinimumLabelLength, false));
                    }
            }
            return (templates);
        }

        /// <summary>
        /// Waits for the background load like GetTemplatesForAppAndLabel, then returns unlocalized
        /// clones, without resizing to any label info. A keyword that no application has throws.
        /// </summary>
        public IEnumerableCollection<ILabel<ILayoutManager>> GetLabelTemplates(string appKeyword)
        {
            if (_templateThread != null)
            {
                _templateThread.Join();
            }

            if (!_allTemplates.ContainsKey(appKeyword))
            {
                LoadTemplatesForApp(appKeyword);
            }
            // now reverse resolve templates
            EnumerableCollection<ILabel<ILayoutManager>> templates = new EnumerableCollection<ILabel<ILayoutManager>>();

            // Unlike GetTemplatesForAppAndLabel, no resource replacement, filtering or layout
            // rebuild is done here.
            foreach (var template in _allTemplates[appKeyword])
            {
                ILabel<ILayoutManager> label = template.Clone() as ILabel<ILayoutManager>;
                templates.Add(label);
            }
            return (templates);
        }

        #endregion

        #region Local
        /// <summary>
        /// Runs on the template thread. It loads only when the cache is empty, so if a getter
        /// already cached a keyword, this loads nothing and the other keywords load on demand
        /// later.
        /// </summary>
        private void LoadAllTemplates()
        {
            if (_allTemplates.Count == 0)
            {
                foreach (var app in ApplicationService.AllLabelApplications)
                {
                    LoadTemplatesForApp(app.Metadata.TemplateKeyword);
                }
            }
        }

        private void LoadTemplatesForApp(string appKeyword)
        {
            // FirstOrDefault lets an unknown keyword pass without throwing; nothing is cached for
            // it.
            var app = ApplicationService.AllLabelApplications.Where(p => p.Metadata.TemplateKeyword == appKeyword).FirstOrDefault();
            if (app != null)
            {
                var templates = LoadTemplatesFromResources(app.Metadata.TemplateKeyword);
                // Dictionary.Add throws on a key that is already present, so callers check
                // ContainsKey before calling this method.
                _allTemplates.Add(app.Metadata.TemplateKeyword, templates);
            }
        }

        private List<ILabel<ILayoutManager>> LoadTemplatesFromResources(string keyword)
        {
            List<ILabel<ILayoutManager>> templates = new List<ILabel<ILayoutManager>>();

            Assembly assembly = typeof(LabelTemplateService).GetTypeInfo().Assembly;
            // This is a plain prefix match. A keyword "Ship" would also pick up resources named
            // with "Shipping" after the Templates segment.
            string fullPath = string.Format("DYMO.LabelTemplates.Resources.Templates.{0}", keyword);

            // Templates are added in the order the assembly lists its resource names.
            string[] names = assembly.GetManifestResourceNames();

            foreach (var name in names)
            {
                if (name.StartsWith(fullPath))
                {
                    ILabel<ILayoutManager> label = null;
                    using (Stream stream = assembly.GetManifestResourceStream(name))
                    {

                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        readerSettings.IgnoreWhitespace = true;
                        using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                        {
                            // Each matching resource is parsed as one label. A parse error is not
                            // caught, so it stops the load for this keyword.
                            label = LabelFactory.Create(reader);
                            BarcodeHelper.UpdateResolutionHint(label);
                            templates.Add(label);
                        }
                    }
                }
            }
            return (templates);
        }
        #endregion

        #region Template label helpers
        private ILabelInfo<IPaperInfo> CurrentLabelInfo
        {
            get
            {
                return (ConsumableService.CurrentLabelInfo);
            }
        }

        private void ReplaceResources(ILabel<ILayoutManager> label)
        {
            // The font decision is computed once per label and applied to every text span.
            var replacementInfo = FontNeedsReplacement();
            foreach (ILabelObject obj in label.LayoutManager.LabelObjects)
            {
                ITextObject textObj = obj as ITextObject;
                if (textObj != null)
                {
                    foreach (TextSpan span in textObj.FormattedText.AllTextSpans)
                    {
                        // A span whose text is "Resource:" plus a key gets the localized string,
                        // and null text becomes empty.
                        span.Text = ExtractResource(span.Text);

                        if (replacementInfo.requires)
                        {
                            // When the culture requires a special font, every span is switched to
                            // that culture's default family, replacing the template's font.
                            span.FontInformation.FontName = replacementInfo.substitution;
                        }
                    }
                }
            }
        }

        private (bool requires, string substitution) FontNeedsReplacement()
        {
            // Reads the process-wide default UI culture, not the calling thread's culture. It is
            // null when no default was set, and then no font is replaced.
            CultureInfo c = CultureInfo.DefaultThreadCurrentUICulture;
            if (c == null)
            {
                // The "dummy" name is never used, because the flag returned with it is false.
                return (false, "dummy");
            }
            else
            {
                if (DYMOSystemFonts.Instance.RequiresSpecialFont(c.Name))
                {
                    var fontFamilyName = DYMOSystemFonts.Instance.GetDefaultFontFamilyName(c.Name);
                    return (true, fontFamilyName);
                }
            }
            return (false, "dummy");
        }

        private string ExtractResource(string templateString)
        {
            if (templateString == null)
            {
                return ("");
            }
            else
            {
                // For example, "Resource:Title" gives the key "Title". ResourceManager.GetString
                // looks it up for the current UI culture and returns null if the key is missing.
                if (templateString.StartsWith("Resource:"))
                {
                    string resourceKey = templateString.Substring("Resource:".Length);
                    if (string.IsNullOrEmpty(resourceKey))
                    {
                        return ("");
                    }
                    return (TemplateStringsLoc.ResourceManager.GetString(resourceKey));
                }
            }
            // Text without the prefix is returned unchanged.
            return (templateString);
        }
        #endregion


    }
}
