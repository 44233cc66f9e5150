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

    private void SaveButton_Click(object? sender, RoutedEventArgs e)
    {
        // Enter keeps the focus in the box; taking it here lets that box (e.g. "Jahr") commit its text.
        (sender as Button)?.Focus();
        DialogResult = true;
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e) => DialogResult = false;
}
