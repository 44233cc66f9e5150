/*
 * Binds the update window to a view model built from the given update service and from this window
 * itself.
 */
using Geburtstagserinnerung.Classes;
using Geburtstagserinnerung.ViewModel;
using System.Windows;

namespace Geburtstagserinnerung.View;

public partial class UpdateView : Window
{
    public UpdateView(UpdateService updateService)
    {
        InitializeComponent();
        DataContext = new UpdateViewModel(updateService, this);
    }
}
