/*
 * Backs the unhandled-exception dialog. It shows the exception message and its full text, takes an
 * optional user comment, and sends a report through ErrorReportService at most once successfully.
 * CanSend combines three conditions: not sending, not already sent, and an exception present. The
 * IsSending and SendSucceeded setters raise CanSend again so the send button follows.
 */
using System;
using System.Threading.Tasks;
using Geburtstagserinnerung.Classes;

namespace Geburtstagserinnerung.ViewModel;

public class UnhandledExceptionViewModel : ViewModelBase
{
    private readonly Exception? _exception;

    private readonly string _installationId;

    /// <summary>
    /// Designer-Konstruktor
    /// </summary>
    public UnhandledExceptionViewModel()
    {
        this._installationId = "designer";
        this._errorTitle = "Beispiel-Fehlermeldung";
        this._errorDetails = "System.Exception: Beispiel-Fehler\r\n   at ...";
    }

    /// <summary>
    /// The title comes from Message. The details come from ToString, which includes the exception
    /// type and stack trace.
    /// </summary>
    public UnhandledExceptionViewModel(Exception exception, string installationId)
    {
        this._exception = exception;
        this._installationId = installationId;
        this._errorTitle = exception.Message;
        this._errorDetails = exception.ToString();
    }

    private readonly ErrorReportService _reportService = new();

    public string ErrorDetails
    {
        get => this._errorDetails;
        set => this.SetProperty(ref this._errorDetails, value);
    }
    private string _errorDetails = "";

    public string ErrorTitle
    {
        get => this._errorTitle;
        set => this.SetProperty(ref this._errorTitle, value);
    }
    private string _errorTitle = "";

    public string UserComment
    {
        get => this._userComment;
        set => this.SetProperty(ref this._userComment, value);
    }
    private string _userComment = "";

    public string SendStatusMessage
    {
        get => this._sendStatusMessage;
        set => this.SetProperty(ref this._sendStatusMessage, value);
    }
    private string _sendStatusMessage = "";

    public bool HasSendResult
    {
        get => this._hasSendResult;
        set => this.SetProperty(ref this._hasSendResult, value);
    }
    private bool _hasSendResult;

    public bool SendSucceeded
    {
        get => this._sendSucceeded;
        set
        {
            // SetProperty returns whether the value changed, so CanSend is raised again only on a
            // real change.
            if (this.SetProperty(ref this._sendSucceeded, value))
            {
                this.OnPropertyChanged(nameof(CanSend));
            }
        }
    }
    private bool _sendSucceeded;

    public bool IsSending
    {
        get => this._isSending;
        set
        {
            if (this.SetProperty(ref this._isSending, value))
            {
                this.OnPropertyChanged(nameof(CanSend));
            }
        }
    }
    private bool _isSending;

    /// <summary>
    /// Once a send succeeds, this stays false. For the designer constructor it is always false,
    /// because no exception is set.
    /// </summary>
    public bool CanSend => !this._isSending && !this._sendSucceeded && this._exception != null;

    public bool HasException => this._exception != null;

    /// <summary>
    /// The guard rules out a second send while one is running or after success. HasSendResult is
    /// cleared first so an earlier status is hidden during the attempt. The finally block clears
    /// IsSending even if the service throws; the exception then reaches the caller with
    /// HasSendResult still false.
    /// </summary>
    public async Task SendReportAsync()
    {
        if (this._exception == null || this.IsSending || this._sendSucceeded)
        {
            return;
        }

        this.IsSending = true;
        this.HasSendResult = false;
        try
        {
            (bool success, string resultMessage) = await this._reportService.SendReportAsync(this._exception, this.UserComment, this._installationId);
            this.SendSucceeded = success;
            this.SendStatusMessage = resultMessage;
            this.HasSendResult = true;
        }
        finally
        {
            this.IsSending = false;
        }
    }
}
