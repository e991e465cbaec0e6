/*
 * Checks the label template service. Templates requested for a keyword and media come back
 * localized and rebuilt for that media. GetLabelTemplates returns masters whose texts still hold
 * "Resource:" keys. LabelTemplates follows the application set on the application service, and
 * span fonts follow the process-wide UI culture, which one theory sets and then clears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace Tests
{
    public class TemplateServiceTests
    {
        /// <summary>
        /// Flattens the spans of every text object across all labels; other object kinds are
        /// skipped by OfType.
        /// </summary>
        private static IEnumerable<TextSpan> Spans(IEnumerable<ILabel<ILayoutManager>> labels)
        {
            return (labels.SelectMany(l => l.LayoutManager.LabelObjects).OfType<ITextObject>().SelectMany(t => t.FormattedText.AllTextSpans));
        }

        private static IEnumerable<string> Texts(IEnumerable<ILabel<ILayoutManager>> labels)
        {
            // The list is sorted so two calls can be compared whatever order their templates come
            // in.
            return (Spans(labels).Select(s => s.Text).OrderBy(t => t).ToList());
        }

        [Fact]
        public void TemplatesAreLocalizedAndRebuiltForTheMediaWhileTheMastersStayRaw()
        {
            var tape = Host.Tape();
            Host.Start(tape);
            var service = Host.Service<ILabelTemplateService>();

            var templates = service.GetTemplatesForAppAndLabel("Shipping", tape).ToList();

            // Shipping yields exactly two templates for this tape.
            Assert.Equal(2, templates.Count);
            foreach (Label template in templates)
            {
                Assert.IsAssignableFrom<IGrowingDynamicLayoutManager>(template.LayoutManager);
                // Each rebuilt template holds the very media object that was passed in.
                Assert.Same(tape, template.LabelInfo);
                Assert.Equal(Host.MinimumLength, template.MinimumLength);
            }
            var texts = Texts(templates);
            Assert.Contains("From", texts);
            Assert.Contains("Fragile", texts);
            // With no "Resource:" prefix left, every text key was resolved.
            Assert.DoesNotContain(texts, t => t.StartsWith("Resource:"));
            // A second request gives the same texts, and the masters below still hold raw keys, so
            // localizing did not rewrite them.
            Assert.Equal(texts, Texts(service.GetTemplatesForAppAndLabel("Shipping", tape)));
            Assert.Contains("Resource:FROM", Texts(service.GetLabelTemplates("Shipping")));
            Assert.Contains("Resource:MrRonAndrew", Texts(service.GetLabelTemplates("Address")));
        }

        [Fact]
        public void LabelTemplatesFollowTheCurrentApplicationAndMedia()
        {
            var media = Host.DieCut(EPaperPlatform.TwinTurboInline);
            Host.Start(media);
            // With no current application, LabelTemplates is empty.
            Assert.Empty(Host.Service<ILabelTemplateService>().LabelTemplates);
            // Once Address is current, its templates appear, rebuilt on TwinTurboInline media,
            // which gives growing managers.
            Host.Service<ILabelApplicationService>().CurrentLabelApplication = Host.Export("Address");

            var templates = Host.Service<ILabelTemplateService>().LabelTemplates;

            Assert.NotEmpty(templates);
            Assert.All(templates, t => Assert.IsAssignableFrom<IGrowingDynamicLayoutManager>(t.LayoutManager));
            Assert.All(templates, t => Assert.Same(media, t.LabelInfo));
        }

        [Fact]
        public void TemplatesLoadedInTheBackgroundAreServedForEachApplication()
        {
            var media = Host.DieCut();
            Host.Start(media);
            var service = Host.Service<ILabelTemplateService>();

            service.InitializeTemplates();

            // After InitializeTemplates, both the raw masters and the localized templates are
            // served for Medical and Veterinary.
            Assert.Contains("Resource:Patient", Texts(service.GetLabelTemplates("Medical")));
            Assert.Contains("Patient", Texts(service.GetTemplatesForAppAndLabel("Medical", media)));
            Assert.Contains("Owner", Texts(service.GetTemplatesForAppAndLabel("Veterinary", media)));
        }

        [Fact]
        public void VerticalDayOfWeekTemplatesAreLeftOutUnlessAskedForOrWithoutADay()
        {
            var media = Host.DieCut();
            Host.Start(media);
            var service = Host.Service<ILabelTemplateService>();

            var byDefault = service.GetTemplatesForAppAndLabel("DowStorage", media).Select(t => t.Description).OrderBy(d => d);
            var all = service.GetTemplatesForAppAndLabel("DowStorage", media, includeVertical: true).Select(t => t.Description).OrderBy(d => d);

            // By default "Day of week vertical" is left out, yet "Noday vertical" is kept. Setting
            // includeVertical adds the left-out template back.
            Assert.Equal(new[] { "Day of week", "Noday vertical" }, byDefault);
            Assert.Equal(new[] { "Day of week", "Day of week vertical", "Noday vertical" }, all);
        }

        [Theory]
        [InlineData("ja-JP", "Meiryo")]
        [InlineData("en-US", "Arial")]
        [InlineData(null, "Arial")]
        public void SpansGetTheCulturesFontOnlyWhereItsScriptNeedsOne(string culture, string font)
        {
            var media = Host.DieCut();
            Host.Start(media);
            // The default UI culture is process-wide, so it is cleared in finally; null leaves no
            // default set.
            CultureInfo.DefaultThreadCurrentUICulture = culture == null ? null : new CultureInfo(culture);
            try
            {
                var spans = Spans(Host.Service<ILabelTemplateService>().GetTemplatesForAppAndLabel("NameBadge", media));

                // ja-JP puts Meiryo on every span, while en-US and no culture both keep Arial.
                Assert.All(spans, s => Assert.Equal(font, s.FontInformation.FontName));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }

        [Fact]
        public void AnUnknownKeywordThrows()
        {
            var tape = Host.Tape();
            Host.Start(tape);
            var service = Host.Service<ILabelTemplateService>();

            // An unknown keyword fails in each lookup but with a different exception type:
            // InvalidOperationException here and KeyNotFoundException below.
            Assert.Throws<InvalidOperationException>(() => service.GetTemplatesForAppAndLabel("Nothing", tape));
            Assert.Throws<KeyNotFoundException>(() => service.GetLabelTemplates("Nothing"));
        }
    }
}
