/*
 * Wraps a templated WPF DatePicker and turns typed text into dates when Enter or Tab is pressed.
 * Text is first read as a relative form (keyword, number plus unit, weekday prefix), then as an
 * absolute form (day, day.month, full date, culture parse). Up/Down keys and the mouse wheel step
 * the inner picker's date, and Escape clears it. Parse failures set HasError for 1.5 seconds
 * instead of changing the date. An automation peer exposes the date as dd.MM.yyyy text through the
 * UI Automation value pattern.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using PsCustomControls.Base;

namespace PsCustomControls;

/// <summary>
/// Composite control that does its work on the inner DatePicker found as PART_DatePicker in
/// OnApplyTemplate. Every input handler returns early while that field is null.
/// </summary>
public class PsDatePicker : PsControl
{
    /// <summary>
    /// Set only from inside the class. It is switched on by SetErrorFeedback and switched off by
    /// its timer, so a style can flash an error state.
    /// </summary>
    public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError",
        typeof(bool), typeof(PsDatePicker), new PropertyMetadata(false));

    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
        typeof(bool), typeof(PsDatePicker), new PropertyMetadata(false));

    /// <summary>
    /// Supplies the words and unit letters that TryParseRelativeDate accepts. A null value falls
    /// back to German there.
    /// </summary>
    public static readonly DependencyProperty KeywordsProperty = DependencyProperty.Register("Keywords",
        typeof(DatePickerKeywords), typeof(PsDatePicker), new PropertyMetadata(DatePickerKeywords.German));

    /// <summary>
    /// Each change re-applies the text as the inner text box's watermark. The default follows the
    /// German day.month.year order.
    /// </summary>
    public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register(
        nameof(PlaceholderText), typeof(string), typeof(PsDatePicker),
        new PropertyMetadata("TT.MM.JJJJ", OnPlaceholderTextChanged));

    static PsDatePicker()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PsDatePicker), new FrameworkPropertyMetadata(typeof(PsDatePicker)));
    }


    public PsDatePicker()
    {
        // The wrapper itself takes no keyboard focus, so focus lands in the template's inner
        // parts. The mouse wheel handler relies on this by checking IsKeyboardFocusWithin.
        Focusable = false;
    }
    /// <summary>
    /// Matches "3.4" or "03.04." with an optional trailing dot. ParseDate tries it after the
    /// full-date pattern.
    /// </summary>
    private static readonly Regex _dayMonthRegex = new(@"^\d{1,2}\.\d{1,2}\.?$");
    /// <summary>
    /// Matches a bare day such as "7" or "07.".
    /// </summary>
    private static readonly Regex _dayOnlyRegex = new(@"^\d{1,2}\.?$");
    /// <summary>
    /// Requires a four-digit year, so "1.2.25" fails here and reaches the culture-dependent
    /// DateTime.TryParse fallback.
    /// </summary>
    private static readonly Regex _fullDateRegex = new(@"^\d{1,2}\.\d{1,2}\.\d{4}$");
    public bool HasError
    {
        get => (bool)GetValue(HasErrorProperty);
        private set => SetValue(HasErrorProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }


    public DatePickerKeywords Keywords
    {
        get => (DatePickerKeywords)GetValue(KeywordsProperty);
        set => SetValue(KeywordsProperty, value);
    }
    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }


    private DatePicker? _datePicker;
    /// <summary>
    /// Reads the non-public static WatermarkProperty of DatePickerTextBox through reflection once
    /// per type. If the field is not found, this stays null and ApplyWatermark does nothing.
    /// </summary>
    private static readonly DependencyProperty? _watermarkDP = typeof(DatePickerTextBox)
        .GetField("WatermarkProperty", BindingFlags.Static | BindingFlags.NonPublic)
        ?.GetValue(null) as DependencyProperty;

    #region DatePicker properties

    public static readonly DependencyProperty DisplayDateEndProperty =
        DependencyProperty.Register(nameof(DisplayDateEnd), typeof(DateTime?),
            typeof(PsDatePicker),
            new FrameworkPropertyMetadata());

    public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register(
        nameof(DisplayDate), typeof(DateTime), typeof(PsDatePicker),
        new FrameworkPropertyMetadata(DateTime.Today));

    public static readonly DependencyProperty DisplayDateStartProperty =
        DependencyProperty.Register(nameof(DisplayDateStart), typeof(DateTime?),
            typeof(PsDatePicker),
            new FrameworkPropertyMetadata());


    public static readonly DependencyProperty FirstDayOfWeekProperty = DependencyProperty.Register(
        nameof(FirstDayOfWeek), typeof(DayOfWeek),
        typeof(PsDatePicker), new FrameworkPropertyMetadata(DayOfWeek.Sunday));

    public static readonly DependencyProperty IsTodayHighlightedProperty = DependencyProperty.Register(
        nameof(IsTodayHighlighted), typeof(bool),
        typeof(PsDatePicker), new FrameworkPropertyMetadata(true));


    public static readonly DependencyProperty SelectedDateFormatProperty = DependencyProperty.Register(
        nameof(SelectedDateFormat), typeof(string),
        typeof(PsDatePicker), new FrameworkPropertyMetadata("Short"));

    /// <summary>
    /// Binds two-way by default, so a binding on SelectedDate writes back without Mode=TwoWay.
    /// Every change goes through OnSelectedDateChanged.
    /// </summary>
    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
        nameof(SelectedDate), typeof(DateTime?), typeof(PsDatePicker),
        new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateChanged));

    public static readonly RoutedEvent SelectedDateChangedEvent = EventManager.RegisterRoutedEvent(
        "SelectedDateChanged", RoutingStrategy.Bubble,
        typeof(RoutedPropertyChangedEventHandler<DateTime?>), typeof(PsDatePicker));

    public event RoutedPropertyChangedEventHandler<DateTime?> SelectedDateChanged
    {
        add => AddHandler(SelectedDateChangedEvent, value);
        remove => RemoveHandler(SelectedDateChangedEvent, value);
    }



#endregion
    public DateTime? DisplayDateEnd
    {
        get => (DateTime?)GetValue(DisplayDateEndProperty);
        set => SetValue(DisplayDateEndProperty, value);
    }

    public DateTime DisplayDate
    {
        get => (DateTime)GetValue(DisplayDateProperty);
        set => SetValue(DisplayDateProperty, value);
    }

    public DateTime? DisplayDateStart
    {
        get => (DateTime?)GetValue(DisplayDateStartProperty);
        set => SetValue(DisplayDateStartProperty, value);
    }

    public DayOfWeek FirstDayOfWeek
    {
        get => (DayOfWeek)GetValue(FirstDayOfWeekProperty);
        set => SetValue(FirstDayOfWeekProperty, value);
    }

    public bool IsTodayHighlighted
    {
        get => (bool)GetValue(IsTodayHighlightedProperty);
        set => SetValue(IsTodayHighlightedProperty, value);
    }

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public string SelectedDateFormat
    {
        get => (string)GetValue(SelectedDateFormatProperty);
        set => SetValue(SelectedDateFormatProperty, value);
    }

    /// <summary>
    /// Raises the bubbling SelectedDateChanged event with old and new values. If a
    /// PsDatePickerAutomationPeer exists, it also reports the value change to UI Automation in the
    /// same dd.MM.yyyy form the peer's Value uses, with empty text for null.
    /// </summary>
    private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as PsDatePicker;
        if (ctrl == null) return;

        ctrl.RaiseEvent(new RoutedPropertyChangedEventArgs<DateTime?>(e.OldValue as DateTime?,
            e.NewValue as DateTime?,
            SelectedDateChangedEvent));

        if (UIElementAutomationPeer.FromElement(ctrl) is PsDatePickerAutomationPeer peer)
        {
            peer.RaisePropertyChangedEvent(ValuePatternIdentifiers.ValueProperty,
                (e.OldValue as DateTime?)?.ToString("dd.MM.yyyy") ?? string.Empty,
                (e.NewValue as DateTime?)?.ToString("dd.MM.yyyy") ?? string.Empty);
        }
    }

    private static void OnPlaceholderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PsDatePicker datePicker)
        {
            datePicker.ApplyWatermark();
        }
    }

    /// <summary>
    /// Looks up PART_TextBox inside the inner DatePicker's own template. It returns silently when
    /// that template is not yet applied, which is why OnApplyTemplate calls it again after Loaded.
    /// </summary>
    private void ApplyWatermark()
    {
        if (_watermarkDP == null) return;

        // Watermark an der inneren TextBox setzen
        var inner = _datePicker?.Template?.FindName("PART_TextBox", _datePicker) as DatePickerTextBox;
        if (inner == null) return;

        inner.SetValue(_watermarkDP, PlaceholderText);
    }

    private DispatcherTimer? _errorTimer;

    /// <summary>
    /// Every call stops any running timer and starts a fresh one. Repeated errors therefore keep
    /// HasError true until 1.5 seconds after the last error.
    /// </summary>
    private void SetErrorFeedback()
    {
        HasError = true;

        _errorTimer?.Stop();
        _errorTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.5) };
        _errorTimer.Tick += (_, _) =>
        {
            HasError = false;
            _errorTimer?.Stop();
        };
        _errorTimer.Start();
    }

    /// <summary>
    /// Input is lower-cased before lookup, so keys in both keyword dictionaries must be lower-case
    /// to ever match. Checks run in order: fixed day offsets, then number plus unit, then weekday
    /// prefixes.
    /// </summary>
    private bool TryParseRelativeDate(string input, out DateTime? result)
    {
        input = input.ToLower();
        result = null;
        var keywords = Keywords ?? DatePickerKeywords.German;

        // Feste Schlüsselwörter (heute, morgen, gestern)
        if (keywords.DayOffsets.TryGetValue(input, out var daysToAdd))
        {
            result = DateTime.Today.AddDays(daysToAdd);
            return true;
        }

        // Zahlen + Unit (t/d = Tage, w = Wochen, m = Monate)
        var pattern = $@"^([+-]?)(\d+)([{Regex.Escape($"{keywords.DayUnit}{keywords.WeekUnit}{keywords.MonthUnit}")}])$";
        var match = new Regex(pattern, RegexOptions.IgnoreCase).Match(input);

        if (match.Success)
        {
            // Digits too large for int make int.Parse throw. HandleDatePickerInput catches this as
            // an error.
            var value = int.Parse(match.Groups[2].Value);
            var sign = match.Groups[1].Value == "-" ? -1 : 1; // Default ist vorwärts
            var unit = char.ToLower(match.Groups[3].Value[0]);

            value *= sign; // Vorzeichen berücksichtigen

            if (unit == char.ToLower(keywords.DayUnit))
            {
                result = DateTime.Today.AddDays(value);
                return true;
            }

            if (unit == char.ToLower(keywords.WeekUnit))
            {
                result = DateTime.Today.AddDays(value * 7);
                return true;
            }

            if (unit == char.ToLower(keywords.MonthUnit))
            {
                result = DateTime.Today.AddMonths(value);
                return true;
            }
        }

        // Wochentage (nicht case-sensitiv)
        foreach (var (weekdayStart, dayOfWeek) in keywords.Weekdays)
        {
            // A prefix match, so "montag" hits "mo". Example: today is Wednesday (3), target
            // Monday (1), so (1-3+7)%7 = 5 and the date is next Monday.
            if (input.StartsWith(weekdayStart))
            {
                var today = (int)DateTime.Today.DayOfWeek;
                var target = (int)dayOfWeek;
                var diff = (target - today + 7) % 7;

                // Falls heute gleichen Wochentag haben → nächsten nehmen
                diff = diff == 0 ? 7 : diff;
                result = DateTime.Today.AddDays(diff);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Factor +1 or -1 comes from Up/Down. Holding Ctrl moves a week, and an empty selection starts
    /// from today.
    /// </summary>
    private void ChangeSelectedDate(int factor)
    {
        if (_datePicker == null)
        {
            return;
        }

        var step = Keyboard.Modifiers.HasFlag(ModifierKeys.Control) ? 7 : 1;
        
        DateTime currentDate = _datePicker.SelectedDate ?? DateTime.Today;
        _datePicker.SelectedDate = currentDate.AddDays(factor * step).Date;
    }

    /// <summary>
    /// Acts only while keyboard focus is inside the control, so scrolling past the control does not
    /// change its date. Unlike the arrow keys, Shift here, not Ctrl, selects week steps.
    /// </summary>
    private void DatePicker_MouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (IsReadOnly)
        {
            return;
        }

        if (!this.IsKeyboardFocusWithin)
        {
            return;
        }

        if (_datePicker != null)
        {
            DateTime currentDate = _datePicker.SelectedDate ?? DateTime.Today;
            int step = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? 7 : 1;
            DateTime newDate = e.Delta > 0 ? currentDate.AddDays(step) : currentDate.AddDays(-step);
            _datePicker.SelectedDate = newDate.Date;
            e.Handled = true;
        }
    }
    /// <summary>
    /// Enter and Tab both commit the typed text. Neither is marked handled, so Tab still moves
    /// focus.
    /// </summary>
    private void DatePicker_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (IsReadOnly)
        {
            return;
        }

        if (e.Key == Key.Enter)
        {
            HandleDatePickerInput(_datePicker?.Text ?? string.Empty);
            // Checks this control's SelectedDate, not the inner picker's. If a date is present, a
            // fresh KeyDown event carrying the Enter key is raised from this control so its own
            // listeners can react.
            if (SelectedDate != null)
            {
                var newArgs = new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key)
                {
                    RoutedEvent = KeyDownEvent
                };

                RaiseEvent(newArgs);
            }
        }
        else if (e.Key == Key.Tab)
        {
            HandleDatePickerInput(_datePicker?.Text ?? string.Empty);
        }
        else if (e.Key == Key.Escape)
        {
            if (_datePicker != null)
            {
                _datePicker.Text = string.Empty;
                _datePicker.SelectedDate = null;
            }
            // Marking Escape handled stops it from routing further once the date has been cleared.
            e.Handled = true;
        }
        else if (e.Key == Key.Down)
        {
            ChangeSelectedDate(-1);
        }
        else if (e.Key == Key.Up)
        {
            ChangeSelectedDate(1);
        }
    }

    private void HandleDatePickerInput(string input)
    {
        // Blank or whitespace-only text clears the selection rather than counting as an error.
        if (string.IsNullOrWhiteSpace(input))
        {
            if (_datePicker != null)
            {
                _datePicker.SelectedDate = null;
            }
            return;
        }

        input = input.Trim();

        // Any exception from the relative forms or ParseDate, such as "99999999999t", day 0 or
        // 31.02., only flashes the error. The previous SelectedDate stays.
        try
        {
            if (TryParseRelativeDate(input, out var parsedDate))
            {
                if (_datePicker != null && parsedDate.HasValue)
                {
                    _datePicker.SelectedDate = parsedDate.Value.Date;
                }
            }
            else
            {
                if (_datePicker != null)
                {
                    _datePicker.SelectedDate = ParseDate(input);
                }
            }
        }
        catch
        {
            SetErrorFeedback();
            return;
        }
    }
    /// <summary>
    /// Dashes and slashes become dots first, so "3-4" and "3/4" are read like "3.4". Text that
    /// matches no form returns the current selection unchanged, without any error feedback.
    /// </summary>
    private DateTime? ParseDate(string input)
    {
        input = input.Trim().Replace("-", ".").Replace("/", ".");
        
        if (_dayOnlyRegex.IsMatch(input))
        {
            // Tag → aktueller oder nächster Monat
            var day = int.Parse(input.TrimEnd('.'));

            // Range check only. Day 31 in a 30-day month is handled below by moving to the next
            // month.
            if (day is < 1 or > 31)
            {
                throw new FormatException("Ungültiger Tag: " + day);
            }
            var now = DateTime.Today;

            int month = now.Month;
            // Example: on 15.04., input "31" exceeds April's 30 days, so month becomes 5 and the
            // result is 31.05.
            if (day > DateTime.DaysInMonth(now.Year, month))
                month = (month % 12) + 1;

            var date = new DateTime(now.Year, month, day);

            // Falls Datum vergangen → nächster Monat, der den Tag hat (am 31.01. ergibt „30“ den 30.03.)
            if (date < DateTime.Today)
                return date.AddMonths(date.AddMonths(1).Day == day ? 1 : 2);

            return date;
        }
        
        if (_fullDateRegex.IsMatch(input))
        {
            // The null provider means the current culture's format rules apply. Day 0 or 31.02.
            // throws here and is caught by the caller.
            return DateTime.ParseExact(input, "d.M.yyyy", null);
        }


        if (_dayMonthRegex.IsMatch(input))
        {
            // Tag.Monat
            var parts = input.Split('.');
            var day = int.Parse(parts[0]);
            var month = int.Parse(parts[1]);
            var year = DateTime.Today.Year;

            var parsedDate = new DateTime(year, month, day);

            // Falls mehr als 150 Tage in der Vergangenheit → nächstes Jahr
            var diff = (DateTime.Today - parsedDate).TotalDays;
            // Example: on 01.12., "15.3" lies 261 days back and becomes 15.03. of next year.
            // "15.10" lies 47 days back and stays in this year.
            if (diff > 150)
                parsedDate = parsedDate.AddYears(1);

            return parsedDate;
        }

        // Last resort, using current-culture parsing, so the accepted forms depend on the
        // machine's regional settings.
        if (DateTime.TryParse(input, out DateTime parsedDateTime))
        {
            return parsedDateTime;
        }

        return _datePicker?.SelectedDate;
    }
    
    
    /// <summary>
    /// Supplies the peer that OnSelectedDateChanged looks for when it reports value changes.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new PsDatePickerAutomationPeer(this);
    }
    /// <summary>
    /// Detaches handlers from any previous inner picker before attaching to the new one, so
    /// re-applying the template does not double-step dates.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        
        if (_datePicker != null)
        {
            _datePicker.PreviewKeyDown -= DatePicker_PreviewKeyDown;
            _datePicker.MouseWheel -= DatePicker_MouseWheel;
        }
        
        this._datePicker = this.GetTemplateChild("PART_DatePicker") as DatePicker;
       
        if (this._datePicker != null)
        {
            this._datePicker.PreviewKeyDown += DatePicker_PreviewKeyDown;
            this._datePicker.MouseWheel += DatePicker_MouseWheel;

            
            this._datePicker.Loaded += (s, e) =>
            {
                // Deferred to Background priority so the inner DatePicker's template, and its
                // PART_TextBox, exist when the watermark is set.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ApplyWatermark));
            };
        }
        else
        {
            throw new InvalidOperationException("PART_DatePicker not found in the template. Please ensure the template is correctly defined.");
        }
    }

}

/// <summary>
/// Presents the control to UI Automation as a calendar that offers the value pattern. Reads and
/// writes go straight to the owner's SelectedDate.
/// </summary>
public class PsDatePickerAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
{
    private PsDatePicker? DatePickerOwner => (PsDatePicker?)Owner;
    
    public PsDatePickerAutomationPeer(PsDatePicker? owner) : base(owner)
    {

    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Calendar;
    }

    protected override string GetClassNameCore()
    {
        return nameof(PsDatePicker);
    }

    protected override string? GetLocalizedControlTypeCore()
    {
        return "Datumsauswahl";
    }
    public override object? GetPattern(PatternInterface patternInterface)
    {
       if (patternInterface == PatternInterface.Value)
           return this;

       return base.GetPattern(patternInterface);
    }


    // IValueProvider API
    public string Value => DatePickerOwner!.SelectedDate?.ToString("dd.MM.yyyy") ?? string.Empty;
    /// <summary>
    /// Mirrors the owner's IsReadOnly property. SetValue also checks it.
    /// </summary>
    public bool IsReadOnly => DatePickerOwner!.IsReadOnly;

    /// <summary>
    /// Runs synchronously on the owner's dispatcher. It uses plain DateTime.TryParse, so keywords
    /// such as "heute" or short forms like "15.3" that the keyboard path accepts are rejected. A
    /// parse failure surfaces to the caller as ArgumentException through Dispatcher.Invoke.
    /// </summary>
    public void SetValue(string value)
    {
        if (!IsEnabled())
            throw new ElementNotEnabledException();
        if (IsReadOnly)
            throw new InvalidOperationException();
        
        DatePickerOwner!.Dispatcher.Invoke(() =>
        {
            if (DateTime.TryParse(value, out var parsedDate))
                DatePickerOwner.SelectedDate = parsedDate;
            else
                throw new ArgumentException($"Ungültiges Datumsformat: '{value}'");
        }, DispatcherPriority.Normal);
    }


}
