/*
 * Holds the data of one error report as settable properties that are serialized to JSON: app and
 * runtime identity, the exception with optional inner-exception details, an optional user comment,
 * and ids for the installation and the report.
 */
using System;

namespace Geburtstagserinnerung.Classes;

/// <summary>
/// Inhalt eines Fehlerberichts, als JSON gesendet. Enthält keinen Benutzernamen.
/// </summary>
public sealed class ErrorReportPayload
{
    public string AppName { get; set; } = string.Empty;
    public string AppVersion { get; set; } = string.Empty;
    /// <summary>
    /// Unset, this is DateTime.MinValue, unlike the strings, which default to empty.
    /// </summary>
    public DateTime ErrorTimestampUtc { get; set; }
    public string OsName { get; set; } = string.Empty;
    public string OsBuild { get; set; } = string.Empty;
    public string RuntimeVersion { get; set; } = string.Empty;
    public string ExceptionType { get; set; } = string.Empty;
    public string ExceptionMessage { get; set; } = string.Empty;
    public string StackTrace { get; set; } = string.Empty;
    /// <summary>
    /// These and UserComment are nullable, so they may be absent rather than empty.
    /// </summary>
    public string? InnerExceptionType { get; set; }
    public string? InnerExceptionMessage { get; set; }
    public string? InnerExceptionStackTrace { get; set; }
    public string? UserComment { get; set; }
    public string InstallationId { get; set; } = string.Empty;
    public string ReportId { get; set; } = string.Empty;
}
