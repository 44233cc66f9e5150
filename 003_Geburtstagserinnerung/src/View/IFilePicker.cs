/*
 * Abstracts the open and save file dialogs for callers. Each method returns the chosen path as a
 * nullable string.
 */
namespace Geburtstagserinnerung.View;

public interface IFilePicker
{
    string? OpenFile(string title, string filter, string defaultExt,
                     string defaultFileName, string initialDirectory);
    string? SaveFile(string title, string filter, string defaultExt,
                     string defaultFileName);
}
