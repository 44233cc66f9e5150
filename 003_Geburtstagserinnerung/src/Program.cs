/*
 * Runs the WPF app as a single instance through a named system mutex. A second launch connects to
 * a named pipe, sends "show" and exits. The first instance runs a background thread that listens
 * on that pipe and, on "show", asks the splash screen on the UI thread to open the birthday list.
 * Startup also applies the current culture to the threads and to WPF elements. It hooks two global
 * exception handlers that append to errors.log in the storage folder, and on exit the mutex is
 * released and disposed.
 */
using Geburtstagserinnerung.Repository;
using Geburtstagserinnerung.View;
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Geburtstagserinnerung
{
    // Einstiegspunkt der WPF-Anwendung. Stellt sicher, dass nur eine Instanz
    // gleichzeitig laeuft: ein zweiter Aufruf beendet sich sofort.
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a static field so the named mutex stays owned for the lifetime of the process,
        /// until OnExit releases it.
        /// </summary>
        private static Mutex _singleInstanceMutex;
        private const string MutexName = "Geburtstagserinnerung_SingleInstance_v1";
        private const string PipeName  = "Geburtstagserinnerung_Activation";

        protected override void OnStartup(StartupEventArgs e)
        {
            // With initiallyOwned set to true, the first process both creates and owns the mutex;
            // createdNew is false when another process already holds a mutex of this name, which
            // is how a second launch is detected.
            _singleInstanceMutex = new Mutex(true, MutexName, out bool createdNew);

            if (!createdNew)
            {
                // Bereits eine Instanz aktiv: Fenster in den Vordergrund bringen und beenden
                SignalExistingInstance();
                // Environment.Exit ends the process at once, so this instance never starts a pipe
                // server or reaches the culture and handler setup below.
                Environment.Exit(0);
                return;
            }

            // Pipe-Server fuer spaetere Anweisungen starten
            StartPipeServer();

            // Anwendungskultur setzen, damit DatePicker etc. die Systemkultur verwenden
            CultureInfo appCulture = CultureInfo.CurrentCulture;
            Thread.CurrentThread.CurrentCulture   = appCulture;
            Thread.CurrentThread.CurrentUICulture = appCulture;
            // Overriding the default of LanguageProperty on FrameworkElement gives every element
            // this language, so controls and bindings format dates and numbers with the system
            // culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(appCulture.IetfLanguageTag)));

            // The dispatcher handler covers exceptions on the UI thread; the AppDomain handler
            // catches the rest, such as those on background threads, where only logging is done.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try { _singleInstanceMutex?.ReleaseMutex(); } catch { /* bereits freigegeben */ }
            _singleInstanceMutex?.Dispose();
            base.OnExit(e);
        }

        // ----------------------------------------------------------------------
        // Einzelinstanz-Mechanismus
        // ----------------------------------------------------------------------

        private static void SignalExistingInstance()
        {
            try
            {
                using NamedPipeClientStream pipe = new(".", PipeName, PipeDirection.Out);
                // Waits at most 2000 ms for the running instance's server; a timeout or failure is
                // swallowed and the caller still exits.
                pipe.Connect(2000);
                using StreamWriter writer = new(pipe);
                writer.WriteLine("show");
                writer.Flush();
            }
            catch { /* Pipe nicht erreichbar – trotzdem beenden */ }
        }

        private void StartPipeServer()
        {
            // Each loop pass creates a fresh server stream, reads one line from one client and
            // disposes it, so connections are served one after another.
            Thread serverThread = new(delegate ()
            {
                while (true)
                {
                    try
                    {
                        using NamedPipeServerStream server = new(PipeName, PipeDirection.In);
                        server.WaitForConnection();
                        using StreamReader reader = new(server);
                        string command = reader.ReadLine();
                        // Only the exact line "show" triggers activation. Dispatcher.Invoke runs
                        // it on the UI thread, where windows may be touched, and blocks this
                        // thread until it is done.
                        if (command == "show")
                            Dispatcher.Invoke(ActivateMainWindow);
                    }
                    catch { /* Server-Fehler ignorieren, naechste Verbindung abwarten */ }
                }
            })
            {
                // As a background thread, the endless loop does not keep the process alive once
                // the UI has closed.
                IsBackground = true
            };
            serverThread.Start();
        }

        private void ActivateMainWindow()
        {
            // Only the first SplashscreenWindow found is used; if none is open, the signal has no
            // effect.
            foreach (Window window in Current.Windows)
            {
                if (window is SplashscreenWindow splashWindow)
                {
                    splashWindow.OeffneGeburtstagsliste();
                    return;
                }
            }
        }

        // ----------------------------------------------------------------------
        // Globale Ausnahmebehandlung – kein stilles Sterben
        // ----------------------------------------------------------------------

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running instead of letting it
            // terminate.
            e.Handled = true;
            LogException(e.Exception);

            // Nutzer ueber den Fehler informieren, damit er sieht, was schief gelaufen ist
            UnhandledExceptionView dialog = new(e.Exception);
            dialog.ShowDialog();
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be any object; values that are not an Exception are not logged.
            if (e.ExceptionObject is not Exception ex) return;
            LogException(ex);
        }

        private static void LogException(Exception ex)
        {
            try
            {
                // CreateDirectory does nothing if the folder exists, so the log can also be
                // written on first run.
                Directory.CreateDirectory(Storage.StoragePath);
                string logPath = Path.Combine(Storage.StoragePath, "errors.log");
                // Each entry holds a local timestamp, the full type name, the message, then the
                // stack trace, followed by a blank line that separates entries.
                string entry   = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}{Environment.NewLine}";
                File.AppendAllText(logPath, entry);
            }
            catch { /* Logging sollte auch bei fehlenden Schreibrechten nicht abstuerzen */ }
        }
    }
}
