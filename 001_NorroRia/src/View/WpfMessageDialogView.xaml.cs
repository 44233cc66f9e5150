/*
 * Code-behind for the modal message dialog window. Callers first set its plain properties, then
 * call ShowMessageDialog, which copies them into the WpfMessageDialogViewModel held in
 * DataContext, shows the window modally and maps the outcome to a MessageDialogResult. Each button
 * handler records its result and sets DialogResult to true, which closes the window. Ctrl+C copies
 * a plain-text version of the dialog to the clipboard. The DataContext must already hold that view
 * model when ShowMessageDialog runs, otherwise it throws.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NorroRia.Model;
using NorroRia.ViewModel;

namespace NorroRia.View;

/// <summary>
/// Interaction logic for WpfMessageDialogView.xaml
/// </summary>
public partial class WpfMessageDialogView
{
    public WpfMessageDialogView()
    {
        InitializeComponent();

        // Until the first render the window keeps the sizing from its markup; switching to
        // WidthAndHeight afterwards lets it fit its content.
        ContentRendered += (_, _) =>
        {
            // Hack to make dialog smaller after UI initialized
            SizeToContent = SizeToContent.WidthAndHeight;
        };
    }

    /// <summary>
    /// Caption, Heading and Message start as null and must be set before showing; the Ctrl+C
    /// handler reads Caption.Length and Heading.Length.
    /// </summary>
    public string Caption { get; set; } = null!;

    public ImageSource? CustomIcon { get; set; }

    public string? DetailsText { get; set; } = null;

    public string DetailsHeaderText { get; set; } = "Details";

    public DoNotShowAgainOptions? DoNotShowAgainOptions { get; set; } = null;

    public string Heading { get; set; } = null!;

    public string Message { get; set; } = null!;

    public MessageButtonOptions MessageButtonOptions { get; set; } = new();

    public MessageDialogButtons MessageDialogButtons { get; set; }

    /// <summary>
    /// Written by the button handlers and returned by ShowMessageDialog only when ShowDialog
    /// returned true.
    /// </summary>
    public MessageDialogResult MessageDialogResult { get; set; }

    public MessageDialogType MessageDialogType { get; set; }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        MessageDialogResult = MessageDialogResult.Cancel;
        DialogResult = true;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        // Close reports None, the same value as dismissing the window without a button.
        MessageDialogResult = MessageDialogResult.None;
        DialogResult = true;
    }

    private void IgnoreButton_Click(object sender, RoutedEventArgs e)
    {
        MessageDialogResult = MessageDialogResult.Ignore;
        DialogResult = true;
    }

    private void NoButton_Click(object sender, RoutedEventArgs e)
    {
        MessageDialogResult = MessageDialogResult.No;
        DialogResult = true;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        MessageDialogResult = MessageDialogResult.Ok;
        DialogResult = true;
    }

    private void WpfMessageDialogView_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        var sbCopyMessage = new System.Text.StringBuilder();
        // The bitwise test matches whenever Control is among the held modifiers, so Ctrl+Shift+C
        // also copies.
        if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
        {
            sbCopyMessage.AppendLine($"Title: {Caption}");
            // The underline covers the label plus the text, e.g. caption "Fehler" (6 chars) plus
            // "Title: " (7) gives 13 dashes; the heading line uses 9 for "Heading: ".
            sbCopyMessage.AppendLine(new string('-', Caption.Length + 7));
            sbCopyMessage.AppendLine($"Heading: {Heading}");
            sbCopyMessage.AppendLine(new string('-', Heading.Length + 9));
            sbCopyMessage.AppendLine("Message:");
            sbCopyMessage.AppendLine(new string('-', 8));
            sbCopyMessage.AppendLine(Message);
            if (!string.IsNullOrEmpty(DetailsText))
            {
                sbCopyMessage.AppendLine("Details:");
                sbCopyMessage.AppendLine(new string('-', 8));
                sbCopyMessage.AppendLine(DetailsText);
            }

            Clipboard.SetText(sbCopyMessage.ToString());
            // Marking the key handled keeps the press from reaching the regular KeyDown handlers.
            e.Handled = true;
        }
    }

    private void YesButton_Click(object sender, RoutedEventArgs e)
    {
        MessageDialogResult = MessageDialogResult.Yes;
        DialogResult = true;
    }

    public MessageDialogResult ShowMessageDialog()
    {
        if (DataContext is WpfMessageDialogViewModel viewModel)
        {
            viewModel.Caption = Caption;
            viewModel.Heading = Heading;
            viewModel.Message = Message;
            // Null details become an empty string, which the view model treats as details hidden.
            viewModel.DetailsText = DetailsText ?? "";
            viewModel.DetailsHeaderText = DetailsHeaderText;
            viewModel.MessageDialogButtons = MessageDialogButtons;
            viewModel.MessageDialogType = MessageDialogType;
            viewModel.MessageButtonOptions = MessageButtonOptions;
            viewModel.CustomIcon = CustomIcon;

            // Without options the checkbox stays hidden with its default text.
            if (DoNotShowAgainOptions != null)
            {
                viewModel.IsDoNotShowAgainVisible = true;
                viewModel.DoNotShowAgainText = DoNotShowAgainOptions.Text;
                viewModel.IsDoNotShowAgainChecked = DoNotShowAgainOptions.IsChecked;
            }

            if (Owner != null)
            {
                Icon = Owner.Icon;
            }

            // Blocks until the window closes.
            bool? result = ShowDialog();

            if (DoNotShowAgainOptions != null)
            {
                // The checkbox state is written back into the caller's own options object, however
                // the dialog was closed.
                DoNotShowAgainOptions.IsChecked = viewModel.IsDoNotShowAgainChecked;
            }

            // Closing the window without a button leaves DialogResult unset, so ShowDialog yields
            // false and None is returned.
            if (result is true)
            {
                return MessageDialogResult;
            }
            return MessageDialogResult.None;
        }

        throw new InvalidOperationException("DataContext is not of type WpfMessageDialogViewModel.");
    }
}
