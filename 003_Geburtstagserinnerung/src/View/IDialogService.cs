/*
 * Abstracts the dialogs that view models need: information, error, yes/no confirmation and editing
 * an anniversary, with bool results.
 */
using Geburtstagserinnerung.ViewModel;

namespace Geburtstagserinnerung.View;

public interface IDialogService
{
    void ShowInformationDialog(string message, string heading);
    void ShowErrorDialog(string message, string heading);
    bool ShowConfirmationDialog(string message, string heading);
    bool ShowAnniversaryEditDialog(AnniversaryEditViewModel editVm);
}
