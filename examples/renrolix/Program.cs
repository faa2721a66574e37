// Signs in, connects, sends a message and reads the echo, then disconnects: all through RenrolixHelper,
// with the native log attached and printed.
using System.Text;
using renrolix;

var printer = new Printer();
Console.WriteLine($"renrolix sdk {RenrolixHelper.RenrolixSdkVerison()}");

IRenrolixLog log = RenrolixHelper.CreateRenrolixLog();
log.SetRenrolixLogger(printer);

IRenrolixAuth auth = RenrolixHelper.CreateRenrolixAuth();
auth.SetCallback(printer);
auth.TryAuth();
// DispatchCallback runs pending callbacks on this thread until it returns false, so Printer has
// its sign-in result after the loop.
while(auth.DispatchCallback()) { }
RenrolixHelper.DestroyRenrolixAuth(auth);
// Name stays null unless OnRenrolixAuth ran, so a failed sign-in exits with 1 before any client is
// made.
if(printer.Name == null) {
    return 1;
}

IRenrolixClient client = RenrolixHelper.CreateRenrolixClient();
client.SetCallback(printer);
// Uses the name and key that the sign-in callback stored.
client.Connect(printer.Name,printer.Key);
while(client.DispatchCallback()) { }
// After a failed connect, sending and disconnecting are skipped.
if(client.IsConnected()) {
    client.SendData(Encoding.UTF8.GetBytes(args.Length > 0 ? args[0] : "hello, renrolix"));
    while(client.DispatchCallback()) { }
    client.Disconnect();
    while(client.DispatchCallback()) { }
}
RenrolixHelper.DestroyRenrolixClient(client);
RenrolixHelper.DestroyRenrolixLog(log);
// Exits with 0 only if OnRenrolixDataReceived ran.
return printer.Received ? 0 : 1;

/// <summary>
/// One object serves as the callback for sign-in, client and log, which carries the sign-in result
/// over to the client.
/// </summary>
class Printer : IRenrolixAuthCallback, IRenrolixClientCallback, IRenrolixLogger {
    public string Name { get; private set; }
    public string Key { get; private set; }
    public bool Received { get; private set; }

    public void OnRenrolixAuth(string name,string key) {
        Name = name;
        Key = key;
        Console.WriteLine($"signed in as {name}");
    }

    public void OnRenrolixAuthFailed(int errorcode) => Console.WriteLine($"sign-in failed: {errorcode}");
    public void OnRenrolixClientConnected() => Console.WriteLine("connected");
    public void OnRenrolixClientConnectFailed(int errorcode) => Console.WriteLine($"connect failed: {errorcode}");
    public void OnRenrolixClientDisconnected() => Console.WriteLine("disconnected");

    public void OnRenrolixDataReceived(string utf8data) {
        Received = true;
        Console.WriteLine($"received: {utf8data}");
    }

    public void Log(int level,string log) => Console.WriteLine($"  [log {level}] {log}");
}
