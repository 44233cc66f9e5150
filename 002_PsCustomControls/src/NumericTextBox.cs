using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace PsCustomControls
{


    /// <summary>
    /// Ein Textfeld, das nur numerische Eingaben akzeptiert.
    /// Es erlaubt entweder nur ganze Zahlen oder auch Dezimalzahlen, je nach Einstellung von <see cref="OnlyInteger"/>.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        #region Dependency Properties

        /// <summary>
        /// Dependency Property, um festzulegen, ob nur ganze Zahlen erlaubt sind.
        /// </summary>
        public static readonly DependencyProperty OnlyIntegerProperty =
            DependencyProperty.Register(nameof(OnlyInteger),
                typeof(bool),
                typeof(NumericTextBox),
                new PropertyMetadata(true));

        /// <summary>
        /// Ruft den Wert ab oder legt ihn fest, ob nur ganze Zahlen zulässig sind.
        /// </summary>
        public bool OnlyInteger
        {
            get => (bool)GetValue(OnlyIntegerProperty);
            set => SetValue(OnlyIntegerProperty, value);
        }

        #endregion

        #region Regex

        /// <summary>
        /// Ein vorkompilierter regulärer Ausdruck für Dezimalzahlen inkl. negativer Werte und Komma.
        /// </summary>
        private static readonly Regex DecimalRegex = new(@"^-?([0-9]+(,[0-9]*)?)?$", RegexOptions.Compiled);

        /// <summary>
        /// Ein vorkompilierter regulärer Ausdruck für ganze Zahlen inkl. negativer Werte.
        /// </summary>
        private static readonly Regex IntegerRegex = new(@"^-?[0-9]*$", RegexOptions.Compiled);
        #endregion

        #region Constructor & Overrides

        /// <summary>
        /// Statischer Konstruktor, der den Standard-Stil der Steuerung überschreibt.
        /// </summary>
        static NumericTextBox()
        {
            // Makes the control look up a default style keyed by NumericTextBox instead of using
            // the TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NumericTextBox),
                new FrameworkPropertyMetadata(typeof(NumericTextBox))
            );
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Liefert den resultierenden Text, den die Textbox haben wird,
        /// falls <paramref name="input"/> eingefügt oder eingegeben wird.
        /// </summary>
        /// <param name="input">Der zu prüfende Eingabetext.</param>
        /// <returns>Der neue Text der Textbox nach Einfügen/Tippen.</returns>
        private string GetTextWithInput(string? input)
        {
            // Builds the text as it would be after the edit, so the regex judges the whole result
            // rather than the typed characters alone. Example: "12" with the caret at 1 and input
            // "-" gives "1-2", which both patterns reject.
            var currentText = Text!;
            var selectionStart = SelectionStart;
            var selectionLength = SelectionLength;

            // Selected text gets replaced, so it is removed first and the input goes in at
            // SelectionStart. Example: "1234", start 1, length 2, input "9" gives "194".
            if (selectionLength > 0)
            {
                currentText = currentText.Remove(selectionStart, selectionLength);
            }

            // A null input yields the current text with only the selection removed.
            if (input != null)
            {
                currentText = currentText.Insert(selectionStart, input);
            }

            return currentText;
        }

        /// <summary>
        /// Prüft, ob die gedrückte Taste erlaubt ist. (Ziffern, Steuertasten und STRG+Kombinationen etc.)
        /// </summary>
        /// <param name="key">Die Taste, die geprüft werden soll.</param>
        /// <returns>True, falls die Taste erlaubt ist, ansonsten false.</returns>
        private bool IsAllowedKey(Key key)
        {
            // Zifferntasten (0–9 in der Hauptreihe)
            if (key >= Key.D0 && key <= Key.D9)
                return true;

            // Nummernblock-Tasten (0–9)
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return true;

            // Allgemeine Steuertaste
            if (key == Key.Back ||
                key == Key.Tab ||
                key == Key.Escape ||
                key == Key.Return ||
                key == Key.Left ||
                key == Key.Right ||
                key == Key.Up ||
                key == Key.Down ||
                key == Key.PageUp ||
                key == Key.PageDown ||
                key == Key.Delete)
            {
                return true;
            }

            // Für Dezimaltrennzeichen (falls erlaubt):
            if (!OnlyInteger)
            {
                // The comma key passes only in decimal mode. Whatever character a key produces
                // still goes through OnPreviewTextInput.
                if (key == Key.OemComma)
                {
                    return true;
                }
            }

            // Negative Zahl, Pos1/Ende und Dezimaltaste des Nummernblocks
            if (key == Key.OemMinus || key == Key.Subtract || key == Key.Home || key == Key.End || key == Key.Decimal)
            {
                // These keys pass in both modes. Where the minus or decimal character may stand is
                // left to the regex check on the resulting text.
                return true;
            }

            // Erlaubt Strg + A, Strg + C, Strg + X, Strg + V
            if (key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                return true;
            if (key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                return true;
            if (key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                return true;
            if (key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                return true;

            // Every other key, including letters and Space, is swallowed in OnPreviewKeyDown.
            return false;
        }

        /// <summary>
        /// Ereignisbehandlungsfunktion, um das Einfügen (Paste) zu überprüfen und bei ungültigem Inhalt abzubrechen.
        /// </summary>
        /// <param name="sender">Die Quelle des Ereignisses.</param>
        /// <param name="e">Die zugehörigen Ereignisargumente.</param>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only text can be pasted. Other clipboard formats are always refused.
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {
                // Pasted text gets the same whole-text check as typed text.
                if (e.DataObject.GetData(DataFormats.Text) is not string pastedText) return;

                var regex = OnlyInteger ? IntegerRegex : DecimalRegex;
                var possibleNewText = GetTextWithInput(pastedText);

                if (!regex.IsMatch(possibleNewText))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        #endregion

        #region Overridden methods

        /// <inheritdoc />
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Pasting does not pass through OnPreviewTextInput, so it needs its own handler. It is
            // registered once per instance here.
            DataObject.AddPastingHandler(this, OnPaste);
        }
        /// <inheritdoc />
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Marking the key handled in the preview phase stops it before the TextBox acts on it.
            if (!IsAllowedKey(e.Key))
            {
                e.Handled = true;
            }
        }

        /// <inheritdoc />
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // When the box is left empty, the target is reloaded from the bound source. The field
            // then shows the source's current value instead of staying blank.
            if (string.IsNullOrEmpty(Text))
            {
                var be = GetBindingExpression(TextProperty);
                be?.UpdateTarget();
            }
        }

        /// <inheritdoc />
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            // Both patterns accept "" and "-", and the decimal one also accepts "12,". These
            // in-between states let a number be typed one character at a time, so Text can hold
            // them.
            var regex = OnlyInteger ? IntegerRegex : DecimalRegex;
            var possibleNewText = GetTextWithInput(e.Text);

            if (!regex.IsMatch(possibleNewText))
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
