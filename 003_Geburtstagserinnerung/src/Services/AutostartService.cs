/*
 * Sets or removes this program's value under the current user's Run key, holding the quoted path
 * of the running executable.
 */
using System;
using Microsoft.Win32;

namespace Geburtstagserinnerung.Services;

/// <summary>
/// Trägt das Programm unter HKCU\...\Run ein oder aus.
/// </summary>
public static class AutostartService
{
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string ValueName = "Geburtstagserinnerung";

    public static void Apply(bool enabled)
    {
        using RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath);
        // The quotes keep a path with spaces as one command. Removing a value that is missing is
        // not an error.
        if (enabled)
            key.SetValue(ValueName, $"\"{Environment.ProcessPath}\"");
        else
            key.DeleteValue(ValueName, throwOnMissingValue: false);
    }
}
