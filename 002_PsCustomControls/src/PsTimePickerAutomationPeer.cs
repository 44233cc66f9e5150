/*
 * Exposes the time picker to UI Automation as a spinner that implements the Value pattern. Value
 * reads the owner's Time as hours and minutes, and SetValue parses text into Time on the control's
 * dispatcher. OnTimeChanged in the picker raises the matching value-changed event through this
 * peer.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Threading;

namespace PsCustomControls
{
    public class PsTimePickerAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        /// <summary>
        /// The owner is always the PsTimePicker passed to the constructor.
        /// </summary>
        private PsTimePicker TimePickerOwner => (PsTimePicker)Owner;

        public PsTimePickerAutomationPeer(PsTimePicker owner) : base(owner) { }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Spinner;
        }

        protected override string GetClassNameCore() => "PsTimePicker";
        protected override string GetLocalizedControlTypeCore() => "Zeitauswahl";

        /// <summary>
        /// Returning itself for Value lets clients reach IValueProvider; every other pattern is
        /// left to the base peer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface)
        {
            if (patternInterface == PatternInterface.Value)
                return this;
            return base.GetPattern(patternInterface);
        }

        /// <summary>
        /// Seconds are dropped: 07:05:30 is reported as "07:05".
        /// </summary>
        public string Value => TimePickerOwner.Time.ToString(@"hh\:mm");
        public bool IsReadOnly => TimePickerOwner.IsReadOnly;

        public void SetValue(string value)
        {
            // Checked before dispatching, so a disabled or read-only control fails with the
            // exception UI Automation expects.
            if (!IsEnabled())
                throw new ElementNotEnabledException();
            // Mirrors the picker's IsReadOnly property, so a read-only picker rejects automation
            // writes here.
            if (IsReadOnly)
                throw new InvalidOperationException();

            // Invoke runs synchronously on the UI thread, so the Time write happens on the thread
            // that owns the control, and a parse failure thrown inside surfaces to the automation
            // caller.
            TimePickerOwner.Dispatcher.Invoke(() =>
            {
                // Parses with the current culture; "14:30" becomes 14:30:00, while "1.02:00"
                // parses as 26 hours and is rejected by the 24-hour check.
                if (TimeSpan.TryParse(value, out var ts) && ts.TotalHours < 24)
                    TimePickerOwner.Time = ts;
                else
                    throw new ArgumentException($"Ungültiges Zeitformat: '{value}'");
            }, DispatcherPriority.Normal);
        }
    }
}
