/*
 * Static entry point that builds a WpfMessageDialogView from its arguments, copies them onto the
 * view's properties and returns what the view's modal ShowMessageDialog call reports. The shorter
 * overload forwards to the full one.
 */
using System.Windows;
using System.Windows.Media;
using NorroRia.Model;

namespace NorroRia.View;

public static class WpfMessageDialog
{
    public static MessageDialogResult Show(
        Window? owner,
        string caption,
        string heading,
        string message,
        MessageDialogType type = MessageDialogType.Information,
        MessageDialogButtons buttons = MessageDialogButtons.OK,
        MessageButtonOptions? messageButtonOptions = null,
        DoNotShowAgainOptions? doNotShowAgainOptions = null,
        string? detailsText = null,
        string detailsHeaderText = "Details",
        ImageSource? customIcon = null)
    {
        // A null messageButtonOptions becomes a fresh MessageButtonOptions, so the
        // system-localized button texts and default flags apply; a null owner leaves the dialog
        // ownerless and its icon unset.
        var dialog = new WpfMessageDialogView
        {
            Caption = caption,
            Heading = heading,
            Message = message,
            DetailsText = detailsText,
            DetailsHeaderText = detailsHeaderText,
            MessageDialogButtons = buttons,
            MessageDialogType = type,
            MessageButtonOptions = messageButtonOptions ?? new(),
            DoNotShowAgainOptions = doNotShowAgainOptions,
            CustomIcon = customIcon,
            Owner = owner
        };

        return dialog.ShowMessageDialog();
    }

    public static MessageDialogResult Show(
        string caption,
        string heading,
        string message,
        MessageDialogType type = MessageDialogType.Information,
        MessageDialogButtons buttons = MessageDialogButtons.OK,
        DoNotShowAgainOptions? doNotShowAgainOptions = null,
        string? detailsText = null)
    {
        // Owner, button options and custom icon are passed as null, so the default labels and the
        // type glyph are used, and detailsHeaderText stays "Details".
        return Show(null, caption, heading, message, type, buttons, null, doNotShowAgainOptions, detailsText);
    }

}
