using System.Windows.Controls;

namespace Geburtstagserinnerung.View;

/// <summary>
/// Schaltflächen zum Anlegen, Bearbeiten, Löschen, Exportieren und Importieren von Einträgen.
/// </summary>
public partial class AddEditDeleteUserControl : UserControl
{
    public AddEditDeleteUserControl()
    {
        InitializeComponent();
    }
}
