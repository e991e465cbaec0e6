// Stand-in for the label SDK: labels, label infos, layout managers, text objects, the template
// reader and the system font table, as far as the project's code calls them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface ILabel<TLayoutManager> : IDYMOCloneable
    {
        TLayoutManager LayoutManager { get; }

        /// <summary>
        /// Setting null, or a label info that is not continuous on a continuous layout manager,
        /// throws ArgumentException.
        /// </summary>
        ILabelInfo<IPaperInfo> LabelInfo { get; set; }

        ELabelOrientation Orientation { get; }

        string Description { get; }
    }

    public interface ILayoutManager
    {
        IList<ILabelObject> LabelObjects { get; }
    }

    public interface IContinuousLayoutManager : ILayoutManager
    {
    }

    public interface IDynamicLayoutManager : ILayoutManager
    {
    }

    public interface IGrowingDynamicLayoutManager : ILayoutManager
    {
    }

    public interface IPaperInfo
    {
        EPaperPlatform Platform { get; }
    }

    public interface ILabelInfo<TPaperInfo>
    {
        string SKU { get; }

        TPaperInfo PaperInfo { get; }

        Color ForegroundColor { get; }
    }

    public interface IContinuousLabelInfo : ILabelInfo<IPaperInfo>
    {
    }

    public interface ILabelObject : IDYMOCloneable
    {
        LabelObjectLayout Layout { get; }
    }

    public interface ITextObject : ILabelObject
    {
        FormattedText FormattedText { get; }
    }
}

namespace DYMO.LabelAPI
{
    public enum ELabelOrientation
    {
        Horizontal,
        Vertical,
    }

    public enum EPaperPlatform
    {
        Standard,
        TwinTurboInline,
    }

    public readonly struct DYMOSize
    {
        public DYMOSize(float width, float height)
        {
            this.Width = width;
            this.Height = height;
        }

        public float Width { get; }

        public float Height { get; }
    }

    public class DYMOSolidColorBrush
    {
        public DYMOSolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; }
    }

    public class PaperInfo : IPaperInfo
    {
        public EPaperPlatform Platform { get; set; }
    }

    /// <summary>
    /// A die-cut label.
    /// </summary>
    public class LabelInfo : ILabelInfo<IPaperInfo>
    {
        public string SKU { get; set; }

        public IPaperInfo PaperInfo { get; set; } = new PaperInfo();

        public Color ForegroundColor { get; set; } = Color.Black;
    }

    /// <summary>
    /// Continuous tape.
    /// </summary>
    public class ContinuousLabelInfo : LabelInfo, IContinuousLabelInfo
    {
    }

    public abstract class LayoutManager : ILayoutManager
    {
        public IList<ILabelObject> LabelObjects { get; } = new List<ILabelObject>();
    }

    public class ContinuousLayoutManager : LayoutManager, IContinuousLayoutManager
    {
    }

    public class DynamicLayoutManager : LayoutManager, IDynamicLayoutManager
    {
    }

    public class GrowingDynamicLayoutManager : LayoutManager, IGrowingDynamicLayoutManager
    {
    }

    public static class LayoutManagerFactory
    {
        private static readonly Dictionary<Type, Func<ILayoutManager>> _kinds = new Dictionary<Type, Func<ILayoutManager>>
        {
            { typeof(IContinuousLayoutManager), () => new ContinuousLayoutManager() },
            { typeof(IDynamicLayoutManager), () => new DynamicLayoutManager() },
            { typeof(IGrowingDynamicLayoutManager), () => new GrowingDynamicLayoutManager() },
        };

        public static T Create<T>() where T : ILayoutManager
        {
            return ((T)_kinds[typeof(T)]());
        }
    }

    public class FontInformation
    {
        public string FontName { get; set; }
    }

    public class TextSpan
    {
        public string Text { get; set; }

        public FontInformation FontInformation { get; set; }

        public DYMOSolidColorBrush Brush { get; set; }
    }

    public class FormattedText
    {
        public IList<TextSpan> AllTextSpans { get; } = new List<TextSpan>();

        public void SetFontBrush(DYMOSolidColorBrush brush)
        {
            foreach (TextSpan span in this.AllTextSpans)
            {
                span.Brush = brush;
            }
        }
    }

    public class LabelObjectLayout
    {
        public DYMOSize MinSize { get; set; }
    }

    public class TextObject : ITextObject
    {
        public LabelObjectLayout Layout { get; } = new LabelObjectLayout();

        public FormattedText FormattedText { get; } = new FormattedText();

        /// <summary>
        /// Copies the layout, the spans and their fonts.
        /// </summary>
        public object Clone()
        {
            var copy = new TextObject();
            copy.Layout.MinSize = this.Layout.MinSize;
            foreach (TextSpan span in this.FormattedText.AllTextSpans)
            {
                copy.FormattedText.AllTextSpans.Add(new TextSpan { Text = span.Text, FontInformation = new FontInformation { FontName = span.FontInformation?.FontName }, Brush = span.Brush });
            }
            return (copy);
        }
    }

    public class Label : ILabel<ILayoutManager>
    {
        private ILabelInfo<IPaperInfo> _labelInfo;

        public Label(ILayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo, float minimumLength)
        {
            this.LayoutManager = layoutManager;
            this.LabelInfo = labelInfo;
            this.MinimumLength = minimumLength;
        }

        public ILayoutManager LayoutManager { get; }

        public ILabelInfo<IPaperInfo> LabelInfo
        {
            get
            {
                return (this._labelInfo);
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (this.LayoutManager is IContinuousLayoutManager && !(value is IContinuousLabelInfo))
                {
                    throw new ArgumentException("A continuous layout needs continuous media.", nameof(value));
                }

                this._labelInfo = value;
            }
        }

        public ELabelOrientation Orientation { get; set; }

        public string Description { get; set; }

        public float MinimumLength { get; }

        /// <summary>
        /// A deep copy: the layout manager and every object on it are copied.
        /// </summary>
        public object Clone()
        {
            var copy = new Label((ILayoutManager)Activator.CreateInstance(this.LayoutManager.GetType()), this.LabelInfo, this.MinimumLength) { Orientation = this.Orientation, Description = this.Description };
            foreach (ILabelObject labelObject in this.LayoutManager.LabelObjects)
            {
                copy.LayoutManager.LabelObjects.Add((ILabelObject)labelObject.Clone());
            }
            return (copy);
        }
    }

    public static class LabelFactory
    {
        /// <summary>
        /// Reads a template such as
        /// &lt;Label Description="..." Orientation="Horizontal" SKU="..."&gt;&lt;TextObject&gt;&lt;TextSpan FontName="..."&gt;text&lt;/TextSpan&gt;&lt;/TextObject&gt;&lt;/Label&gt;
        /// onto a dynamic layout.
        /// </summary>
        public static ILabel<ILayoutManager> Create(XmlReader reader)
        {
            XElement root = XElement.Load(reader);
            var label = new Label(new DynamicLayoutManager(), new LabelInfo { SKU = (string)root.Attribute("SKU") }, 0f)
            {
                Description = (string)root.Attribute("Description"),
                Orientation = Enum.Parse<ELabelOrientation>((string)root.Attribute("Orientation")),
            };
            foreach (XElement element in root.Elements("TextObject"))
            {
                var textObject = new TextObject();
                foreach (XElement span in element.Elements("TextSpan"))
                {
                    textObject.FormattedText.AllTextSpans.Add(new TextSpan { Text = span.Value, FontInformation = new FontInformation { FontName = (string)span.Attribute("FontName") } });
                }
                label.LayoutManager.LabelObjects.Add(textObject);
            }
            return (label);
        }

        public static ILabel<ILayoutManager> Create(ILabelInfo<IPaperInfo> labelInfo, ILayoutManager layoutManager, float minimumLength)
        {
            return (new Label(layoutManager, labelInfo, minimumLength));
        }

        /// <summary>
        /// A new label on the given layout manager and label info that takes over the objects,
        /// description and orientation of the given label. The stand-in measures nothing, so
        /// scaleContent changes nothing.
        /// </summary>
        public static ILabel<ILayoutManager> CreateLabelFromExistingLabel(ILabel<ILayoutManager> label, ILayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo, float minimumLength, bool scaleContent)
        {
            var newLabel = new Label(layoutManager, labelInfo, minimumLength) { Description = label.Description, Orientation = label.Orientation };
            foreach (ILabelObject labelObject in label.LayoutManager.LabelObjects)
            {
                newLabel.LayoutManager.LabelObjects.Add(labelObject);
            }
            return (newLabel);
        }
    }

    /// <summary>
    /// The fonts for the cultures whose script needs a font of its own.
    /// </summary>
    public class DYMOSystemFonts
    {
        private const string DefaultFontFamilyName = "Arial";

        private static readonly Dictionary<string, string> _specialFonts = new Dictionary<string, string>
        {
            { "ja", "Meiryo" },
            { "zh", "Microsoft YaHei" },
            { "ko", "Malgun Gothic" },
        };

        public static DYMOSystemFonts Instance { get; } = new DYMOSystemFonts();

        public bool RequiresSpecialFont(string cultureName)
        {
            return (_specialFonts.ContainsKey(Language(cultureName)));
        }

        public string GetDefaultFontFamilyName(string cultureName)
        {
            return (_specialFonts.TryGetValue(Language(cultureName), out string fontName) ? fontName : DefaultFontFamilyName);
        }

        private static string Language(string cultureName)
        {
            return (cultureName.Split('-')[0]);
        }
    }
}

namespace DYMO.LabelAPI.Helpers
{
    public static class LabelHelpers
    {
        /// <summary>
        /// Day-of-week storage labels are the SKUs that start with DOW.
        /// </summary>
        public static bool IsDowStorageLabel(this string sku)
        {
            return (sku != null && sku.StartsWith("DOW", StringComparison.Ordinal));
        }
    }

    /// <summary>
    /// Stand-in only: the hint is for the printer's renderer, which is not part of this project,
    /// so it does nothing.
    /// </summary>
    public static class BarcodeHelper
    {
        public static void UpdateResolutionHint(ILabel<ILayoutManager> label)
        {
        }
    }
}
