/*
 * Checks that SanitizeAll masks a folder under C:\Users, the current user's name elsewhere and a
 * mail address, and that it turns null into an empty string.
 */
using Geburtstagserinnerung.Classes;

namespace Geburtstagserinnerung.Tests;

public class ErrorReportSanitizerTests
{
    [Fact]
    public void SanitizeAll_MasksUserNamesInPathsAndMailAddresses()
    {
        string user = Environment.UserName;
        // The folder name here is not the current user, so only the Users-folder pattern can
        // remove it.
        string text = $@"at C:\Users\anna.berg\AppData\x.cs; {user} in /home/{user}/x; mail anna@example.org";

        string sanitized = ErrorReportSanitizer.SanitizeAll(text);

        Assert.DoesNotContain("anna", sanitized);
        Assert.DoesNotContain(user, sanitized, StringComparison.OrdinalIgnoreCase);
        Assert.Contains(@"C:\Users\<Benutzer>\AppData\x.cs", sanitized);
        Assert.Equal("", ErrorReportSanitizer.SanitizeAll(null));
    }
}
