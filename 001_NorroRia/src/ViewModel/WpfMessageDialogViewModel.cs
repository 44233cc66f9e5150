using System.Windows.Media;
using NorroRia.Model;

namespace NorroRia.ViewModel;

/// <summary>
/// ViewModel für den MessageDialog
/// </summary>
public class WpfMessageDialogViewModel : ViewModelBase
{
    /// <summary>
    /// Captions start as the system's localized texts, so buttons are translated even before any
    /// options are applied.
    /// </summary>
    private string _cancelButtonContent = SystemMessageBoxText.Cancel;
    private string _caption = "";
    private string _closeButtonContent = SystemMessageBoxText.Close;
    private ImageSource? _customIcon;
    private string _detailsHeaderText = "Details";
    private string _detailsText = "";
    /// <summary>
    /// Replaced by DoNotShowAgainOptions.Text only when the view receives options; the checkbox
    /// stays hidden otherwise.
    /// </summary>
    private string _doNotShowAgainText = "Nicht wieder anzeigen";
    private string _heading = "";
    private string _ignoreButtonContent = SystemMessageBoxText.Ignore;
    /// <summary>
    /// Bound two-way to the checkbox; the view copies it back into the caller's options after the
    /// dialog closes.
    /// </summary>
    private bool _isDoNotShowAgainChecked = false;
    private bool _isDoNotShowAgainVisible = false;
    private string _message = "";
    private string _noButtonContent = SystemMessageBoxText.No;
    private string _okButtonContent = SystemMessageBoxText.OK;
    private MessageButtonOptions _messageButtonOptions = new();
    private MessageDialogButtons _messageDialogButtons;
    private MessageDialogType _messageDialogType;
    private string _yesButtonContent = SystemMessageBoxText.Yes;

    /// <summary>
    /// Cancel Button Text
    /// </summary>
    public string CancelButtonContent
    {
        get => _cancelButtonContent;
        set => SetProperty(ref _cancelButtonContent, value);
    }

    /// <summary>
    /// Benutzerdefiniertes Icon
    /// </summary>
    public ImageSource? CustomIcon
    {
        get => _customIcon;
        set
        {
            // Both visibility flags are computed from the field, so they are raised here. Exactly
            // one of the image and the glyph is visible.
            SetProperty(ref _customIcon, value);
            OnPropertyChanged(nameof(IsCustomIconVisible));
            OnPropertyChanged(nameof(IsGlyphIconVisible));
        }
    }

    /// <summary>
    /// Gibt an, ob ein benutzerdefiniertes Icon sichtbar ist
    /// </summary>
    public bool IsCustomIconVisible => _customIcon != null;

    /// <summary>
    /// Gibt an, ob das Icon-Glyph sichtbar ist (wenn kein benutzerdefiniertes Icon vorhanden)
    /// </summary>
    public bool IsGlyphIconVisible => _customIcon == null;

    /// <summary>
    /// Details Header Text
    /// </summary>
    public string DetailsHeaderText
    {
        get => _detailsHeaderText;
        set => SetProperty(ref _detailsHeaderText, value);
    }

    /// <summary>
    /// Details-Text anzeigen
    /// </summary>
    public string DetailsText
    {
        get => _detailsText;
        set
        {
            // IsDetailsVisible is raised even when the text is unchanged. Null or empty text
            // collapses the expander.
            SetProperty(ref _detailsText, value);
            OnPropertyChanged(nameof(IsDetailsVisible));
        }
    }

    /// <summary>
    /// Nicht wieder anzeigen Checkbox Text
    /// </summary>
    public string DoNotShowAgainText
    {
        get => _doNotShowAgainText;
        set => SetProperty(ref _doNotShowAgainText, value);
    }

    /// <summary>
    /// Gibt an, ob Details-Text sichtbar ist
    /// </summary>
    public bool IsDetailsVisible => !string.IsNullOrEmpty(_detailsText);

    /// <summary>
    /// Gibt an, ob Nicht wieder anzeigen Checkbox aktiviert ist
    /// </summary>
    public bool IsDoNotShowAgainChecked
    {
        get => _isDoNotShowAgainChecked;
        set => SetProperty(ref _isDoNotShowAgainChecked, value);
    }

    /// <summary>
    /// Gibt an, ob Nicht wieder anzeigen CheckBox sichtbar ist
    /// </summary>
    public bool IsDoNotShowAgainVisible
    {
        get => _isDoNotShowAgainVisible;
        set => SetProperty(ref _isDoNotShowAgainVisible, value);
    }

    /// <summary>
    /// Gibt an, ob Abbrechen Button sichtbar ist
    /// </summary>
    public bool IsCancelButtonVisible => MessageDialogButtons == MessageDialogButtons.OKCancel ||
                                         MessageDialogButtons == MessageDialogButtons.YesNoCancel ||
                                         MessageDialogButtons == MessageDialogButtons.IgnoreCancel;

    /// <summary>
    /// Gibt an, ob Schließen Button sichtbar ist
    /// </summary>
    public bool IsCloseButtonVisible => MessageDialogButtons == MessageDialogButtons.Close;

    /// <summary>
    /// Gibt an, ob Ignorieren Button sichtbar ist
    /// </summary>
    public bool IsIgnoreButtonVisible => MessageDialogButtons == MessageDialogButtons.IgnoreCancel;

    /// <summary>
    /// Gibt an, ob Nein Button sichtbar ist
    /// </summary>
    public bool IsNoButtonVisible => MessageDialogButtons == MessageDialogButtons.YesNo ||
                                     MessageDialogButtons == MessageDialogButtons.YesNoCancel;

    /// <summary>
    /// Gibt an, ob Ok Button sichtbar ist
    /// </summary>
    public bool IsOkButtonVisible => MessageDialogButtons == MessageDialogButtons.OK ||
                                     MessageDialogButtons == MessageDialogButtons.OKCancel;

    /// <summary>
    /// Gibt an, ob Ja Button sichtbar ist
    /// </summary>
    public bool IsYesButtonVisible => MessageDialogButtons == MessageDialogButtons.YesNo ||
                                      MessageDialogButtons == MessageDialogButtons.YesNoCancel;

    /// <summary>
    /// Dialogtitel
    /// </summary>
    public string Caption
    {
        get => _caption;
        set => SetProperty(ref _caption, value);
    }

    /// <summary>
    /// Close Button Text
    /// </summary>
    public string CloseButtonContent
    {
        get => _closeButtonContent;
        set => SetProperty(ref _closeButtonContent, value);
    }

    /// <summary>
    /// Used by the Close button set, where Close is the only visible button. The stock options mark
    /// it default, so Enter closes with None.
    /// </summary>
    private bool _closeButtonIsDefault;
    /// <summary>
    /// Gibt an, ob der Close-Button der Standardbutton ist
    /// </summary>
    public bool CloseButtonIsDefault
    {
        get => _closeButtonIsDefault;
        set => SetProperty(ref _closeButtonIsDefault, value);
    }

    /// <summary>
    /// Heading
    /// </summary>
    public string Heading
    {
        get => _heading;
        set => SetProperty(ref _heading, value);
    }

    /// <summary>
    /// Icon-Glyph für den aktuellen MessageDialogType
    /// </summary>
    public string Icon =>
        MessageDialogType switch
        {
            MessageDialogType.Information => "\uF167",
            MessageDialogType.Confirmation => "\uE11B",
            MessageDialogType.Error => "\uEB90",
            MessageDialogType.Warning => "\uF736",
            _ => "\uE946"
        };

    /// <summary>
    /// Icon-Beschreibung für den aktuellen MessageDialogType
    /// </summary>
    public string IconDescription =>
        MessageDialogType switch
        {
            MessageDialogType.Information => "Information",
            MessageDialogType.Confirmation => "Bestätigung",
            MessageDialogType.Error => "Fehler",
            MessageDialogType.Warning => "Warnung",
            _ => ""
        };

    /// <summary>
    /// Icon-Farbe für den aktuellen MessageDialogType
    /// </summary>
    public SolidColorBrush IconBrush =>
        MessageDialogType switch
        {
            MessageDialogType.Information => Brushes.CornflowerBlue,
            MessageDialogType.Confirmation => Brushes.Green,
            MessageDialogType.Error => Brushes.Red,
            MessageDialogType.Warning => Brushes.Orange,
            _ => Brushes.Gray
        };

    /// <summary>
    /// Ignore Button Text
    /// </summary>
    public string IgnoreButtonContent
    {
        get => _ignoreButtonContent;
        set => SetProperty(ref _ignoreButtonContent, value);
    }

    /// <summary>
    /// Message
    /// </summary>
    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    /// <summary>
    /// Optionen zur Anzeigen und Beschriftung der Schaltflächen
    /// </summary>
    public MessageButtonOptions MessageButtonOptions
    {
        get => _messageButtonOptions;
        set
        {
            // UpdateButtonProperties runs even when SetProperty sees the same instance, so
            // reassigning a changed options object still refreshes captions and flags.
            SetProperty(ref _messageButtonOptions, value);
            UpdateButtonProperties();
        }
    }

    /// <summary>
    /// MessageDialogButtons
    /// </summary>
    public MessageDialogButtons MessageDialogButtons
    {
        get => _messageDialogButtons;
        set
        {
            // All six visibility flags derive from this value and are raised unconditionally. OK,
            // Yes and Close are all default in the stock options, but no button set shows two of
            // them, so at most one visible button is default.
            SetProperty(ref _messageDialogButtons, value);
            OnPropertyChanged(nameof(IsOkButtonVisible));
            OnPropertyChanged(nameof(IsCancelButtonVisible));
            OnPropertyChanged(nameof(IsYesButtonVisible));
            OnPropertyChanged(nameof(IsNoButtonVisible));
            OnPropertyChanged(nameof(IsCloseButtonVisible));
            OnPropertyChanged(nameof(IsIgnoreButtonVisible));
        }
    }

    /// <summary>
    /// MessageDialogType
    /// </summary>
    public MessageDialogType MessageDialogType
    {
        get => _messageDialogType;
        set
        {
            // Icon, brush and description all derive from the type. Values not listed get a gray
            // glyph and an empty description.
            SetProperty(ref _messageDialogType, value);
            OnPropertyChanged(nameof(Icon));
            OnPropertyChanged(nameof(IconBrush));
            OnPropertyChanged(nameof(IconDescription));
        }
    }

    /// <summary>
    /// No Button Text
    /// </summary>
    public string NoButtonContent
    {
        get => _noButtonContent;
        set => SetProperty(ref _noButtonContent, value);
    }

    /// <summary>
    /// Ok Button Text
    /// </summary>
    public string OkButtonContent
    {
        get => _okButtonContent;
        set => SetProperty(ref _okButtonContent, value);
    }

    /// <summary>
    /// The stock options mark OK as default, so Enter confirms an OK or OKCancel dialog.
    /// </summary>
    private bool _okButtonIsDefault;
    private string? _okButtonTooltip;
    /// <summary>
    /// Gibt an, ob der OK-Button der Standardbutton ist
    /// </summary>
    public bool OkButtonIsDefault
    {
        get => _okButtonIsDefault;
        set => SetProperty(ref _okButtonIsDefault, value);
    }

    /// <summary>
    /// Tooltip for the OK button
    /// </summary>
    public string? OkButtonTooltip
    {
        get => _okButtonTooltip;
        set => SetProperty(ref _okButtonTooltip, value);
    }

    /// <summary>
    /// Yes Button Text
    /// </summary>
    public string YesButtonContent
    {
        get => _yesButtonContent;
        set => SetProperty(ref _yesButtonContent, value);
    }

    /// <summary>
    /// Yes is default in the stock options, so Enter answers Yes in YesNo and YesNoCancel dialogs.
    /// </summary>
    private bool _yesButtonIsDefault;
    /// <summary>
    /// Gibt an, ob der Ja-Button der Standardbutton ist
    /// </summary>
    public bool YesButtonIsDefault
    {
        get => _yesButtonIsDefault;
        set => SetProperty(ref _yesButtonIsDefault, value);
    }

    /// <summary>
    /// Aktualisiert die Button-Inhalte basierend auf MessageButtonOptions
    /// </summary>
    private void UpdateButtonProperties()
    {
        // Null text falls back to the system caption. An empty string is kept and leaves the
        // button blank.
        OkButtonContent = _messageButtonOptions.OkButton.Text ?? SystemMessageBoxText.OK;
        CancelButtonContent = _messageButtonOptions.CancelButton.Text ?? SystemMessageBoxText.Cancel;
        YesButtonContent = _messageButtonOptions.YesButton.Text ?? SystemMessageBoxText.Yes;
        NoButtonContent = _messageButtonOptions.NoButton.Text ?? SystemMessageBoxText.No;
        IgnoreButtonContent = _messageButtonOptions.IgnoreButton.Text ?? SystemMessageBoxText.Ignore;
        CloseButtonContent = _messageButtonOptions.CloseButton.Text ?? SystemMessageBoxText.Close;

        // Default flags are taken for OK, Yes and Close, the buttons whose IsDefault is bound in
        // the view.
        OkButtonIsDefault = _messageButtonOptions.OkButton.IsDefault;
        YesButtonIsDefault = _messageButtonOptions.YesButton.IsDefault;
        CloseButtonIsDefault = _messageButtonOptions.CloseButton.IsDefault;

        OkButtonTooltip = _messageButtonOptions.OkButton.Tooltip;
    }
}
