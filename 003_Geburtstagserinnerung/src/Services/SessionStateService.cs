/*
 * Forwards Windows session-switch notifications as SessionUnlocked, only for unlocks; Start
 * subscribes and Stop unsubscribes.
 */
using System;
using Microsoft.Win32;

namespace Geburtstagserinnerung.Services;

/// <summary>
/// Meldet das Entsperren der Windows-Sitzung über SystemEvents.SessionSwitch.
/// </summary>
public class SessionStateService : ISessionStateService
{
    public event EventHandler? SessionUnlocked;

    /// <summary>
    /// SystemEvents is static and holds this instance through the handler until Stop. Each call to
    /// Start adds one more subscription.
    /// </summary>
    public void Start() => SystemEvents.SessionSwitch += OnSessionSwitch;

    public void Stop() => SystemEvents.SessionSwitch -= OnSessionSwitch;

    private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
    {
        if (e.Reason == SessionSwitchReason.SessionUnlock)
            SessionUnlocked?.Invoke(this, EventArgs.Empty);
    }
}
