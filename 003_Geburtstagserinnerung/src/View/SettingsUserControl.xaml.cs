using System.Windows.Controls;

namespace Geburtstagserinnerung.View;

/// <summary>
/// Einstellungen im Listenfenster: Tage vor der Erinnerung und Autostart.
/// </summary>
public partial class SettingsUserControl : UserControl
{
    public SettingsUserControl()
    {
        InitializeComponent();
    }
}
