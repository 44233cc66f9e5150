using ReleaseServerStub;

if (args.Length != 5 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("Aufruf: ReleaseServer <Port> <Version> <Installer-Datei> <App-Id> <Geheimnis>");
    return 2;
}

using ReleaseServer server = new(port, args[1], args[2], args[3], args[4]);
server.Start();
Console.WriteLine($"Update-Beschreibung: {server.UpdateUrl}");
Console.WriteLine($"Fehlerberichte:      {server.ReportUrl}");
Console.WriteLine("Beenden mit Strg+C.");

TaskCompletionSource stopped = new();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stopped.TrySetResult();
};
await stopped.Task;
return 0;
