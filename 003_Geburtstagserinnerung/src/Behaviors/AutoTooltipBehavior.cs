using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Geburtstagserinnerung.Behaviors;

/// <summary>
/// Attached property for TextBlocks. When set to true, the full text becomes the tooltip, but only
/// while the text is wider than the block.
/// </summary>
public static class AutoTooltipBehavior
{
    public static readonly DependencyProperty EnabledProperty =
        DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(AutoTooltipBehavior),
            new PropertyMetadata(false, OnEnabledChanged));

    public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);
    public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

    private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Other element types and false are ignored. Handlers are only ever added, never removed.
        if (d is not TextBlock tb || !(bool)e.NewValue) return;
        tb.SizeChanged += (_, _) => UpdateTooltip(tb);
        tb.Loaded += (_, _) => UpdateTooltip(tb);
        // TextBlock has no TextChanged event, so the property descriptor is used to react to
        // changes of Text.
        DependencyPropertyDescriptor
            .FromProperty(TextBlock.TextProperty, typeof(TextBlock))
            ?.AddValueChanged(tb, (_, _) => UpdateTooltip(tb));
    }

    private static void UpdateTooltip(TextBlock tb)
    {
        // Before layout ActualWidth is 0, so no tooltip is set yet. Loaded and SizeChanged run the
        // check again later.
        if (string.IsNullOrEmpty(tb.Text) || tb.ActualWidth <= 0)
        {
            ToolTipService.SetToolTip(tb, null);
            return;
        }
        // The text is measured with the block's own font and DPI so that the width compares with
        // ActualWidth in the same units.
        var dpi = VisualTreeHelper.GetDpi(tb);
        var ft = new FormattedText(tb.Text,
            System.Globalization.CultureInfo.CurrentCulture,
            tb.FlowDirection,
            new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
            tb.FontSize, tb.Foreground,
            dpi.PixelsPerDip);
        ToolTipService.SetToolTip(tb, ft.Width > tb.ActualWidth ? tb.Text : null);
    }
}
