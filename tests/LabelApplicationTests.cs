/*
 * Checks the label applications that the service locator finds. Each test first calls Host.Start
 * with tape or die-cut media, because the locator and its services are shared across the process.
 * It then fetches an application by its template keyword and checks the results through the shared
 * services. These are the layout manager it builds, the current label it sets up, the events it
 * publishes, and how later media changes reach that label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DYMO.Application.AllPlatforms.Events;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.LabelApplicationService;
using DYMO.CrossPlatform.Services.ServiceImplementations.UndoService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using RENRITIA.LabelApplications;
using Xunit;

namespace Tests
{
    public class LabelApplicationTests
    {
        [Fact]
        public void EachApplicationPicksTheLayoutForItsMedia()
        {
            var growing = typeof(IGrowingDynamicLayoutManager);
            var dynamic = typeof(IDynamicLayoutManager);
            var continuous = typeof(IContinuousLayoutManager);
            // This maps each template keyword to the layout manager type expected on tape. Its
            // keys must equal the discovered keywords exactly, so any new application needs an
            // entry here or the next assertion fails.
            var onTape = new Dictionary<string, Type>
            {
                ["Simple"] = continuous, ["FileFolder"] = growing, ["Storage"] = growing, ["Address"] = dynamic,
                ["Shipping"] = growing, ["NameBadge"] = growing, ["PriceTag"] = growing, ["Barcode"] = continuous,
                ["Media"] = growing, ["Medical"] = growing, ["Veterinary"] = growing, ["DowStorage"] = growing, ["Blank"] = growing,
            };
            Host.Start(Host.Tape());

            var applications = Host.Service<ILabelApplicationService>().AllLabelApplications.ToList();
            // Both sides are sorted, so order doesn't matter, but a missing, extra or repeated
            // keyword still fails.
            Assert.Equal(onTape.Keys.OrderBy(k => k), applications.Select(a => a.Metadata.TemplateKeyword).OrderBy(k => k));
            foreach (var application in applications)
            {
                // The parameterless call is checked against the tape table, the media Host.Start
                // set. On standard die-cut media every application must give a dynamic layout
                // manager instead.
                Assert.IsAssignableFrom(onTape[application.Metadata.TemplateKeyword], application.Value.CreateLayoutManager());
                Assert.IsAssignableFrom(dynamic, application.Value.CreateLayoutManager(Host.DieCut()));
            }
            // Address differs only by platform: on TwinTurboInline die-cut media it must give a
            // growing dynamic manager.
            Assert.IsAssignableFrom<IGrowingDynamicLayoutManager>(Host.App("Address").CreateLayoutManager(Host.DieCut(EPaperPlatform.TwinTurboInline)));
        }

        [Fact]
        public void SimpleMakesACurrentLabelWithOneTextObjectInTheTapeColour()
        {
            Host.Start(Host.Tape());
            var edits = Host.Service<IDYMOEventService>().GetEvent<StartWithTextEditEvent>();

            var simple = (IDefaultLabel)Host.App("Simple");
            simple.InitializeLabel();
            // The second InitializeLabel call is deliberate: the assertions below still expect
            // exactly one text object and a single run of the published action.
            simple.InitializeLabel();

            var label = (Label)Host.Service<ILabelService>().CurrentLabel;
            // The value comes from the printer that Host.Start installed with MinimumLabelLength
            // set to Host.MinimumLength.
            Assert.Equal(Host.MinimumLength, label.MinimumLength);
            var textObject = Assert.IsAssignableFrom<ITextObject>(Assert.Single(label.LayoutManager.LabelObjects));
            Assert.Equal(new DYMOSize(0.125f, 0.125f), textObject.Layout.MinSize);
            // The one span must take the tape's foreground colour, blue.
            Assert.Equal(Color.Blue, Assert.Single(textObject.FormattedText.AllTextSpans).Brush.Color);
            int runs = 0;
            edits.Publish(() => runs++);
            edits.Publish(() => runs++);
            // Two publishes give runs == 1, so only the first published action is run.
            Assert.Equal(1, runs);
        }

        [Fact]
        public void SimpleKeepsThePreferenceBrushOnDieCutAndTakesAGivenLabelAsIs()
        {
            Host.Start(Host.DieCut());
            var simple = (IDefaultLabel)Host.App("Simple");

            simple.InitializeLabel();
            var textObject = (ITextObject)Host.Service<ILabelService>().CurrentLabel.LayoutManager.LabelObjects.Single();
            // On die-cut media the span stays black and does not take the media's red.
            Assert.Equal(Color.Black, textObject.FormattedText.AllTextSpans.Single().Brush.Color);

            // This label is built outside the application. InitializeLabel must make this exact
            // object current and add no text object to it.
            var given = LabelFactory.Create(Host.DieCut(), new DynamicLayoutManager(), 1f);
            simple.InitializeLabel(given);
            Assert.Same(given, Host.Service<ILabelService>().CurrentLabel);
            Assert.Empty(given.LayoutManager.LabelObjects);
        }

        [Fact]
        public void BlankMakesAnEmptyLabelAndOpensTheAddMenuOnlyWhileItIsEmpty()
        {
            Host.Start(Host.DieCut());
            var undo = (DYMOUndoService)Host.Service<IUndoService>();
            // An empty transaction is opened and closed first. StepCount must then still be zero
            // after InitializeLabel, so building the blank label records no undo step.
            undo.CreateTransaction(true).Dispose();
            int menus = 0;
            Host.Service<IDYMOEventService>().GetEvent<StartWithAddMenuEvent>().Subscribe(show => menus++);
            var blank = Host.App("Blank");

            ((IDefaultLabel)blank).InitializeLabel();
            var label = Host.Service<ILabelService>().CurrentLabel;
            Assert.Empty(label.LayoutManager.LabelObjects);
            Assert.Equal(0, undo.StepCount);
            blank.DesignInitialize();
            // DesignInitialize on the empty label raises StartWithAddMenuEvent once. After a text
            // object is added below, a second call leaves the count at 1.
            Assert.Equal(1, menus);

            Host.Service<ILabelService>().AddLabelObject(new TextObject(), label);
            blank.DesignInitialize();
            Assert.Equal(1, menus);
        }

        [Fact]
        public void NewMediaReachesTheCurrentLabelInOneUndoStep()
        {
            Host.Start(Host.Tape());
            var consumables = Host.Service<IConsumableService>();
            var undo = (DYMOUndoService)Host.Service<IUndoService>();
            var barcode = (BaseLabelApplication)Host.App("Barcode");
            var changed = new List<string>();
            barcode.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            barcode.Initialize();

            consumables.CurrentLabelInfo = Host.Tape();
            // The application has no current label yet, so this media change adds no undo step.
            Assert.Equal(0, undo.StepCount);

            var label = LabelFactory.Create(consumables.CurrentLabelInfo, barcode.CreateLayoutManager(), 1f);
            Host.Service<ILabelService>().CurrentLabel = label;
            // Setting the label service's current label raises exactly one PropertyChanged on the
            // application, for CurrentLabel.
            Assert.Equal(new[] { "CurrentLabel" }, changed);
            Assert.Same(label, barcode.CurrentLabel);

            var tape = Host.Tape();
            consumables.CurrentLabelInfo = tape;
            // The new tape info object itself becomes the label's info, and the change takes
            // exactly one undo step.
            Assert.Same(tape, label.LabelInfo);
            Assert.Equal(1, undo.StepCount);

            consumables.CurrentLabelInfo = Host.DieCut();
            // A switch to die-cut media leaves the tape info on the label.
            Assert.Same(tape, label.LabelInfo);
        }

        [Fact]
        public void SelectionIsPublishedOnChangeAndClearedOnDispose()
        {
            Host.Start(Host.Tape());
            var storage = (BaseLabelApplication)Host.App("Storage");
            storage.Initialize();
            var label = LabelFactory.Create(Host.Tape(), storage.CreateLayoutManager(), 1f);
            Host.Service<ILabelService>().CurrentLabel = label;
            var published = new List<IEnumerableCollection<ILabelObject>>();
            Host.Service<IDYMOEventService>().GetEvent<CurrentLabelObjectsChangedEvent>().Subscribe(published.Add);
            var textObject = new TextObject();

            storage.CurrentLabelObject = textObject;
            storage.CurrentLabelObject = textObject;
            storage.CurrentLabelObject = null;
            storage.CurrentLabelObject = textObject;
            // The trace runs as follows: text gives publish [text], the repeat publishes nothing,
            // null gives [], text gives [text] again, and Dispose gives []. That is four
            // publishes, with an empty selection last.
            storage.Dispose();

            Assert.Equal(4, published.Count);
            Assert.Same(textObject, Assert.Single(published[0]));
            Assert.Empty(published[1]);
            Assert.Empty(published[3]);
            var before = label.LabelInfo;
            Host.Service<IConsumableService>().CurrentLabelInfo = Host.Tape();
            // After Dispose, a media change no longer reaches the label.
            Assert.Same(before, label.LabelInfo);
        }
    }
}
