using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the start's own scene and plays typed commands on it, as a player at the game's prompt.
static class Game
{
    public static void Start(string url, string prefs = null)
    {
        // Each start gets a fresh prefs folder unless one is passed to restart on the same phone.
        Loop.prefsFolder = prefs ?? Directory.CreateTempSubdirectory("sanguo").FullName;
        Loop.logFile = Path.Combine(Loop.prefsFolder, "log.txt");
        Loop.throwErrors = true;
        // A fixed seed makes random names and rolls repeat on every run.
        Loop.Seed(1);
        // A null url keeps whatever Serve set.
        Program.url = url ?? Program.url;
        Loop.Load(Program.BuildScene);
    }

    // A new guest picks the start, takes a random name and enters the game.
    public static readonly string[] NewRole = { "wait 0.1", "click SGStartManager OnClickStartGame", "wait 0.1", "click SGStartManager OnClickSuijiName", "click SGStartManager CreateSure", "wait 0.1" };

    public static string Do(params string[] commands)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string c in commands)
        {
            sb.Append(Loop.Execute(c));
        }
        return sb.ToString();
    }

    // The screen while the toast or tip that the commands bring is shown; then the toast is let go.
    public static string TipAfter(params string[] commands)
    {
        Do(commands);
        // 0.6 s lets the tip appear. The following 3 s let it go, so later steps see a clear
        // screen.
        Do("wait 0.6");
        string screen = Screen;
        Do("wait 3");
        return screen;
    }

    public static string Screen
    {
        get { return Loop.ScreenText(); }
    }

    // The server stand-in on a free loopback port, set as the game's login server.
    public static Server.GameServer Serve()
    {
        Server.GameServer server = Server.GameServer.Start(FreePort());
        Program.url = "127.0.0.1:" + server.Port;
        return server;
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
