/*
 * Holds a time of day in the two-way bindable Time dependency property and mirrors it into three
 * notifying int properties for hour, minute and second. Writing Time runs OnTimeChanged, which
 * copies the parts into the selections under the IsLocalSource guard and then raises the bubbling
 * TimeChanged event and a UI Automation value change. Writing a selection runs UpdateTime, which
 * rebuilds Time from the three parts. Changing MinuteIncrement rebuilds the minute list and snaps
 * the selected minute onto it; the hour and second lists stay fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Documents;
using PsCustomControls.Base;

namespace PsCustomControls
{
    /// <summary>
    /// Control for selecting a time of day
    /// </summary>
    public class PsTimePicker : PsControl
    {
        /// <summary>
        /// Default 5 gives minutes 0, 5, ... 55; every change runs OnMinuteIncrementChanged.
        /// </summary>
        public static readonly DependencyProperty MinuteIncrementProperty =
            DependencyProperty.Register(
                nameof(MinuteIncrement),
                typeof(int),
                typeof(PsTimePicker),
                new PropertyMetadata(5, OnMinuteIncrementChanged));

        /// <summary>
        /// Read by the automation peer, whose SetValue refuses to write Time while this is true.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                nameof(IsReadOnly),
                typeof(bool),
                typeof(PsTimePicker),
                new PropertyMetadata(false));

        public static readonly DependencyProperty LargeStepMinutesProperty =
            DependencyProperty.Register(
                nameof(LargeStepMinutes),
                typeof(int),
                typeof(PsTimePicker),
                new PropertyMetadata(20));

        public static readonly DependencyProperty ShowMillisecondsProperty =
            DependencyProperty.Register(
                nameof(ShowMilliseconds),
                typeof(bool),
                typeof(PsTimePicker),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ShowSecondsProperty =
            DependencyProperty.Register(
                nameof(ShowSeconds),
                typeof(bool),
                typeof(PsTimePicker),
                new PropertyMetadata(false));

        public static readonly DependencyProperty StepMinutesProperty =
            DependencyProperty.Register(
                nameof(StepMinutes),
                typeof(int),
                typeof(PsTimePicker),
                new PropertyMetadata(1));

        /// <summary>
        /// Specifies the current state of the TimePicker Widget
        /// </summary>
        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register(nameof(Time), typeof(TimeSpan), typeof(PsTimePicker),
                new FrameworkPropertyMetadata(default(TimeSpan),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnTimeChanged));

        // register routed event
        public static readonly RoutedEvent TimeChangedEvent =
            EventManager.RegisterRoutedEvent(
                "TimeChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<TimeSpan>),
                typeof(PsTimePicker));

        // event accessor
        public event RoutedPropertyChangedEventHandler<TimeSpan> TimeChanged
        {
            add => AddHandler(TimeChangedEvent, value);
            remove => RemoveHandler(TimeChangedEvent, value);
        }

        /// <summary>
        /// Backing list for Minutes; it is replaced with a new list rather than edited in place.
        /// </summary>
        private List<int> _minutes;

        static PsTimePicker()
        {
            // Lets the theme style keyed by this type supply the control template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PsTimePicker),
                new FrameworkPropertyMetadata(typeof(PsTimePicker)));
        }

        public PsTimePicker()
        {
            // Hours 0–23 and seconds 0–59 never change after construction.
            Hours = Enumerable.Range(0, 24).ToList();
            Seconds = Enumerable.Range(0, 60).ToList();
            // Built from MinuteIncrement as it stands at construction, the default 5 unless a
            // value is already set.
            _minutes = BuildMinutesList(MinuteIncrement);

            // Each setter calls UpdateTime, but Time is still 00:00:00 and the selections are
            // zero, so the equality check there returns without writing Time.
            SelectedHour = Hours.First();
            SelectedMinutes = _minutes.First();
            SelectedSeconds = 0;

            Focusable = false;
        }

        /// <summary>
        /// Minutenliste dynamisch nach Schrittweite aufbauen
        /// </summary>
        private static List<int> BuildMinutesList(int increment)
        {
            // Clamps to 1–60 and keeps multiples below 60: 15 gives 0, 15, 30, 45; 7 gives 60/7 =
            // 8 entries, 0 to 49; 60 gives only 0.
            increment = Math.Max(1, Math.Min(60, increment));
            return Enumerable.Range(0, 60 / increment)
                             .Select(x => x * increment)
                             .ToList();
        }

        private static void OnMinuteIncrementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PsTimePicker tp)
            {
                // Clamped the same way, so 0 or a negative increment behaves as 1.
                int increment = Math.Max(1, Math.Min(60, (int)e.NewValue));
                // The selected minute is then moved to the nearest list entry, the first one on a
                // tie: 37 with increment 5 becomes 35, and 35 with increment 10 becomes 30. That
                // setter calls UpdateTime, so Time follows.
                tp.Minutes = BuildMinutesList(increment);

                // aktuelle Minute auf nächsten gültigen Wert runden
                tp.SelectedMinutes = tp.Minutes.MinBy(m => Math.Abs(m - tp.SelectedMinutes));
            }
        }

        public List<int> Hours { get; }

        public List<int> Seconds { get; }

        /// <summary>
        /// While true, UpdateTime does nothing, so selection setters do not write Time back.
        /// </summary>
        public bool IsLocalSource { get; set; } = false;

        // Minutenliste – wird von OnMinuteIncrementChanged befüllt
        public List<int> Minutes
        {
            get => _minutes;
            // Minutes is a plain property, so SetProperty's PropertyChanged is what makes bindings
            // pick up a rebuilt list.
            private set => SetProperty(ref _minutes, value);
        }

        public int MinuteIncrement
        {
            get { return (int)GetValue(MinuteIncrementProperty); }
            set { SetValue(MinuteIncrementProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public int LargeStepMinutes
        {
            get { return (int)GetValue(LargeStepMinutesProperty); }
            set { SetValue(LargeStepMinutesProperty, value); }
        }

        public bool ShowMilliseconds
        {
            get { return (bool)GetValue(ShowMillisecondsProperty); }
            set { SetValue(ShowMillisecondsProperty, value); }
        }

        public bool ShowSeconds
        {
            get { return (bool)GetValue(ShowSecondsProperty); }
            set { SetValue(ShowSecondsProperty, value); }
        }

        public int StepMinutes
        {
            get { return (int)GetValue(StepMinutesProperty); }
            set { SetValue(StepMinutesProperty, value); }
        }

        private int _selectedHour;
        public int SelectedHour
        {
            get => _selectedHour;
            set
            {
                // The result of SetProperty is ignored; UpdateTime runs on every assignment and
                // relies on its own equality check to avoid writing an unchanged Time.
                SetProperty(ref _selectedHour, value);
                UpdateTime();
            }
        }

        private int _selectedMinutes;
        public int SelectedMinutes
        {
            get => _selectedMinutes;
            set
            {
                SetProperty(ref _selectedMinutes, value);
                UpdateTime();
            }
        }

        private int _selectedSeconds;
        public int SelectedSeconds
        {
            get => _selectedSeconds;
            set
            {
                SetProperty(ref _selectedSeconds, value);
                UpdateTime();
            }
        }

        /// <summary>
        /// Represents the time shown in the control
        /// </summary>
        public TimeSpan Time
        {
            get
            {
                return (TimeSpan)GetValue(TimeProperty);
            }
            set
            {
                SetValue(TimeProperty, value);
            }
        }

        private static void OnTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PsTimePicker tp)
            {
                if (e.NewValue is TimeSpan newTime)
                {
                    // Without this guard, setting SelectedHour first would call UpdateTime with
                    // the old minutes and seconds and overwrite Time halfway through the copy.
                    tp.IsLocalSource = true;
                    tp.SelectedHour = newTime.Hours;
                    // Minuten auf das Raster der aktuellen Schrittweite runden
                    int increment = Math.Max(1, tp.MinuteIncrement);
                    // Rounds down onto the increment grid: 10:37 with increment 5 selects 35,
                    // while Time itself stays at 37 because UpdateTime is suppressed here.
                    tp.SelectedMinutes = (newTime.Minutes / increment) * increment;
                    tp.SelectedSeconds = newTime.Seconds;
                    tp.IsLocalSource = false;

                    // raise TimeChanged event
                    tp.RaiseEvent(
                        new RoutedPropertyChangedEventArgs<TimeSpan>(
                            (TimeSpan)e.OldValue,
                            newTime,
                            TimeChangedEvent));

                    // A peer exists only once automation has requested one; the old and new
                    // strings use the same hh:mm format as the peer's Value.
                    if (UIElementAutomationPeer.FromElement(tp) is PsTimePickerAutomationPeer peer)
                    {
                        peer.RaisePropertyChangedEvent(
                            ValuePatternIdentifiers.ValueProperty,
                            ((TimeSpan)e.OldValue).ToString(@"hh\:mm"),
                            newTime.ToString(@"hh\:mm"));
                    }
                }
            }
        }

        private void UpdateTime()
        {
            if (IsLocalSource) return;
            // Skips the write when Time already holds these parts, e.g. when it is called from the
            // constructor or through the suppressed path.
            if (Time.Hours == SelectedHour && Time.Minutes == SelectedMinutes && Time.Seconds == SelectedSeconds) return;
            // Writing Time runs OnTimeChanged again, which re-copies the same parts under the
            // guard and raises TimeChanged.
            Time = new TimeSpan(SelectedHour, SelectedMinutes, SelectedSeconds);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Supplies the peer that exposes the Value pattern and receives the value-changed
            // notifications.
            return new PsTimePickerAutomationPeer(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
