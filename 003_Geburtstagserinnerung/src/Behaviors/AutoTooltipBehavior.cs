using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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

    private static readonly DependencyProperty TrackedTextProperty =
        DependencyProperty.RegisterAttached(
            "TrackedText", typeof(string), typeof(AutoTooltipBehavior),
            new PropertyMetadata(null, (d, _) => UpdateTooltip((TextBlock)d)));

    private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Other element types and false are ignored. Handlers are only ever added, never removed.
        if (d is not TextBlock tb || !(bool)e.NewValue) return;
        tb.SizeChanged += (_, _) => UpdateTooltip(tb);
        tb.Loaded += (_, _) => UpdateTooltip(tb);
        // TextBlock has no TextChanged event, so Text is bound to a private attached property
        // whose callback reacts to changes. Unlike a static property descriptor, the binding does
        // not keep the block alive, and binding again replaces it instead of adding a handler.
        BindingOperations.SetBinding(tb, TrackedTextProperty,
            new Binding(nameof(TextBlock.Text)) { RelativeSource = RelativeSource.Self });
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
