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
        Loop.prefsFolder = prefs ?? Directory.CreateTempSubdirectory("sanguo").FullName;
        Loop.logFile = Path.Combine(Loop.prefsFolder, "log.txt");
        Loop.throwErrors = true;
        Loop.Seed(1);
        Program.url = url;
        Loop.Load(Program.BuildScene);
    }

    public static string Do(params string[] commands)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string c in commands)
        {
            sb.Append(Loop.Execute(c));
        }
        return sb.ToString();
    }

    public static string Screen
    {
        get { return Loop.ScreenText(); }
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
