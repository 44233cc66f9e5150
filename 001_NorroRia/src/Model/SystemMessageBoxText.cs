using System.Runtime.InteropServices;

namespace NorroRia.Model;

/// <summary>
/// Zugriff auf die Übersetzungen für die verschiedenen Messageschaltflächen
/// </summary>
public class SystemMessageBoxText
{
    /// <summary>
    /// Resource ids of the localized button captions in the user32.dll string table.
    /// </summary>
    private const uint ID_ABORT     = 802; // Abort
    private const uint ID_CANCEL    = 801; // Cancel
    private const uint ID_CLOSE     = 807; // Close
    private const uint ID_CONTINUE  = 810; // Continue
    private const uint ID_HELP      = 808; // Help
    private const uint ID_IGNORE    = 804; // Ignore
    private const uint ID_NO        = 806; // No
    private const uint ID_OK        = 800; // OK
    private const uint ID_RETRY     = 803; // Retry
    private const uint ID_TRY_AGAIN = 809; // Try Again
    private const uint ID_YES       = 805; // Yes

    /// <summary>
    /// Holds the final caption, fallback included, so later reads of an id skip the system call.
    /// </summary>
    private static readonly Dictionary<uint, string> _cache = [];


    /// <summary>Gets the resource for 'Abort'.</summary>
    public static string Abort
        => Get(ID_ABORT, "Abort");

    /// <summary>Gets the resource for 'Cancel'.</summary>
    public static string Cancel
        => Get(ID_CANCEL, "Cancel");

    /// <summary>Gets the resource for 'Close'.</summary>
    public static string Close
        => Get(ID_CLOSE, "Close");

    /// <summary>Gets the resource for 'Continue'.</summary>
    public static string Continue
        => Get(ID_CONTINUE, "Continue");

    /// <summary>Gets the resource for 'Help'.</summary>
    public static string Help
        => Get(ID_HELP, "Help");

    /// <summary>Gets the resource for 'Ignore'.</summary>
    public static string Ignore
        => Get(ID_IGNORE, "Ignore");

    /// <summary>Gets the resource for 'No'.</summary>
    public static string No
        => Get(ID_NO, "No");

    /// <summary>Gets the resource for 'OK'.</summary>
    public static string OK
        => Get(ID_OK, "OK");

    /// <summary>Gets the resource for 'Retry'.</summary>
    public static string Retry
        => Get(ID_RETRY, "Retry");

    /// <summary>Gets the resource for 'Try Again'.</summary>
    public static string TryAgain
        => Get(ID_TRY_AGAIN, "Try Again");

    /// <summary>Gets the resource for 'Yes'.</summary>
    public static string Yes
        => Get(ID_YES, "Yes");


    private static string Get(uint id, string fallback)
    {
        if (_cache.TryGetValue(id, out var value))
        {
            return value;
        }

        string? text = LoadStringResource(id);
        // A missing resource makes LoadString return 0, which gives an empty string and then the
        // English fallback.
        if (string.IsNullOrWhiteSpace(text))
        {
            text = fallback;
        }

        // Example: "&Yes" becomes "_Yes", which underlines Y and lets Alt+Y press the button.
        text = text.Replace('&', '_'); // Convert accelerator markers to WPF access keys
        _cache[id] = text;
        return text;
    }

    private static string LoadStringResource(uint id)
    {
        // Room for 256 characters; LoadString truncates longer texts to fit.
        var sb = new System.Text.StringBuilder(256);

        // user32.dll is already loaded through the LoadString import, so this lookup neither loads
        // it nor changes its reference count.
        nint hInstance = GetModuleHandle("user32.dll");

        if (LoadString(hInstance, id, sb, sb.Capacity) > 0)
        {
            return sb.ToString();
        }

        return string.Empty;
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    private static extern nint GetModuleHandle(string? lpModuleName);

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern int LoadString(
        nint hInstance,
        uint uID,
        System.Text.StringBuilder lpBuffer,
        int nBufferMax);
}
