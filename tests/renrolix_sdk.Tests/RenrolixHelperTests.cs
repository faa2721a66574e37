/*
 * Tests the renrolix SDK helpers through one Recorder that implements the auth, client and logger
 * callbacks and records events and log lines in arrival order. SignIn obtains a name and key from
 * the auth object, which the client tests then connect with. Events reach the Recorder through
 * DispatchCallback.
 */
using System.Text;
using renrolix;
using Xunit;

namespace renrolix_sdk.Tests;

public class RenrolixHelperTests
{
    [Fact]
    public void SignInConnectSendReceiveDisconnectWithTheLog()
    {
        var recorder = new Recorder();
        // The logger is set before SignIn so the auth line is the first one recorded. Every line
        // is prefixed with its level, here 1.
        IRenrolixLog log = RenrolixHelper.CreateRenrolixLog();
        log.SetRenrolixLogger(recorder);
        var (name, key) = SignIn(recorder);
        IRenrolixClient client = RenrolixHelper.CreateRenrolixClient();
        client.SetCallback(recorder);

        Assert.True(client.Connect(name, key));
        // Each dispatch in this test is expected to deliver one queued event and return true:
        // connected, then data, then disconnected.
        Assert.True(client.DispatchCallback());
        Assert.True(client.IsConnected());
        // The text is 14 characters but 15 UTF-8 bytes, because é takes two, which matches the
        // "sent 15 bytes" log line.
        Assert.True(client.SendData(Encoding.UTF8.GetBytes("héllo renrolix")));
        Assert.True(client.DispatchCallback());
        client.Disconnect();
        Assert.True(client.DispatchCallback());
        // Nothing is left queued after the disconnect event, so dispatch returns false.
        Assert.False(client.DispatchCallback());
        Assert.False(client.IsConnected());
        RenrolixHelper.DestroyRenrolixClient(client);
        RenrolixHelper.DestroyRenrolixLog(log);

        Assert.Equal(["signed in", "connected", "data héllo renrolix", "disconnected"], recorder.Events);
        Assert.Equal([$"1 auth: signed in {name}, key issued", $"1 server: accepted {name}",
            $"1 client: connected as {name}", "1 client: sent 15 bytes",
            $"1 server: received 15 bytes from {name}, echoing them", $"1 server: {name} left",
            "1 client: disconnected"], recorder.LogLines);
    }

    [Fact]
    public void ConnectWithCredentialsThatWereNotIssuedFails()
    {
        var recorder = new Recorder();
        var (name, _) = SignIn(recorder);
        IRenrolixClient client = RenrolixHelper.CreateRenrolixClient();
        client.SetCallback(recorder);

        // Connect's return value is not checked here. The failure with error code 1 is delivered
        // by the next dispatch.
        client.Connect(name, "not-an-issued-key");
        Assert.True(client.DispatchCallback());

        Assert.Equal("connect failed 1", recorder.Events[^1]);
        Assert.False(client.IsConnected());
        Assert.False(client.SendData([1]));
        RenrolixHelper.DestroyRenrolixClient(client);
    }

    [Fact]
    public void RenrolixSdkVerison()
    {
        Assert.Equal("1.0.0.83", RenrolixHelper.RenrolixSdkVerison());
    }

    /// <summary>
    /// The auth object is destroyed before returning. If the failure callback fired instead of
    /// OnRenrolixAuth, Credentials stays null and .Value throws InvalidOperationException.
    /// </summary>
    private static (string Name, string Key) SignIn(Recorder recorder)
    {
        IRenrolixAuth auth = RenrolixHelper.CreateRenrolixAuth();
        auth.SetCallback(recorder);
        Assert.True(auth.TryAuth());
        Assert.True(auth.DispatchCallback());
        RenrolixHelper.DestroyRenrolixAuth(auth);
        return recorder.Credentials!.Value;
    }

    private sealed class Recorder : IRenrolixAuthCallback, IRenrolixClientCallback, IRenrolixLogger
    {
        public List<string> Events { get; } = [];
        public List<string> LogLines { get; } = [];
        public (string, string)? Credentials { get; private set; }

        public void OnRenrolixAuth(string name, string key)
        {
            Credentials = (name, key);
            Events.Add("signed in");
        }

        public void OnRenrolixAuthFailed(int errorcode) => Events.Add($"auth failed {errorcode}");
        public void OnRenrolixClientConnected() => Events.Add("connected");
        public void OnRenrolixClientConnectFailed(int errorcode) => Events.Add($"connect failed {errorcode}");
        public void OnRenrolixDataReceived(string utf8data) => Events.Add($"data {utf8data}");
        public void OnRenrolixClientDisconnected() => Events.Add("disconnected");
        public void Log(int level, string log) => LogLines.Add($"{level} {log}");
    }
}
