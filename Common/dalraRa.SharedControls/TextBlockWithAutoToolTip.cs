using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dalraRa.SharedControls
{
    /// <summary>
    /// A text block that cuts long text with an ellipsis and then shows the whole text as its
    /// tooltip.
    /// </summary>
    public class TextBlockWithAutoToolTip : TextBlock
    {
        public TextBlockWithAutoToolTip()
        {
            TextTrimming = TextTrimming.CharacterEllipsis;
            SizeChanged += delegate { UpdateToolTip(); };
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(TextProperty, typeof(TextBlock))
                .AddValueChanged(this, delegate { UpdateToolTip(); });
        }

        private void UpdateToolTip()
        {
            Typeface typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            FormattedText formatted = new FormattedText(Text ?? "", System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection, typeface, FontSize, Foreground);
            ToolTip = formatted.Width > ActualWidth ? Text : null;
        }
    }
}
