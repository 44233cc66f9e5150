using Geburtstagserinnerung.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Geburtstagserinnerung.View;

public partial class AnniversaryEditDialog : System.Windows.Window
{
    public AnniversaryEditDialog(AnniversaryEditViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    protected override void OnContentRendered(EventArgs e)
    {
        base.OnContentRendered(e);
        TextBoxName.Focus();
        TextBoxName.SelectAll();
    }

    private void SaveButton_Click(object? sender, RoutedEventArgs e) => DialogResult = true;
    private void CancelButton_Click(object? sender, RoutedEventArgs e) => DialogResult = false;
}
