using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

// The link to the match server: it pairs this player with another and passes the lines of their
// match. Lines are read on a thread of their own and handled on the game's frame.
public class ConnectionScreen : MonoBehaviour
{
    public Ui_Manager ui_Manager;
    public Level_Manager level_Manager;
    public MultiplayerController multiplayerController;

    // HOST:PORT of the match server, a setting of the host; there is no address in code.
    public string serverAddress = string.Empty;

    private Link link;

    class Link
    {
        public readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        public TcpClient client;
        public StreamWriter writer;
        public volatile bool closed;

        public void Run(string address, string name)
        {
            try
            {
                int colon = address.LastIndexOf(':');
                client = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
                var stream = client.GetStream();
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                Send("NAME " + name);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                lines.Enqueue("LEFT");
            }
            catch (Exception e)
            {
                if (!closed)
                {
                    lines.Enqueue("FAILED " + e.Message);
                }
            }
        }

        public void Send(string line)
        {
            lock (this)
            {
                writer?.WriteLine(line);
            }
        }

        public void Close()
        {
            closed = true;
            client?.Close();
        }
    }

    void Update()
    {
        while (link != null && link.lines.TryDequeue(out string line))
        {
            Handle(line);
        }
    }

    void Handle(string line)
    {
        if (line.StartsWith("PAIRED "))
        {
            level_Manager.gameMode = GameMode.Multiplayer;
            ui_Manager.OpenMultiplayerSetupArmy(PlayerName(), line.Substring(7));
        }
        else if (line == "LEFT")
        {
            // Leaving during the set-up ends the match for both; once the battle is under way it
            // ends nothing.
            if (ui_Manager.setUpArmy_Gui.thisCanvas.enabled && !ui_Manager.multiplayerStarted)
            {
                ui_Manager.Disconnected();
            }
        }
        else if (line.StartsWith("FAILED"))
        {
            print("connection: " + line);
            ui_Manager.CancelPressed();
        }
        else
        {
            multiplayerController.Receive(line);
        }
    }

    string PlayerName()
    {
        string name = PlayerPrefs_Saves.LoadUsername();
        return name == string.Empty ? "Player" : name;
    }

    public void Connect()
    {
        Disconnect();
        Link newLink = new Link();
        link = newLink;
        string name = PlayerName();
        string address = serverAddress;
        new Thread(() => newLink.Run(address, name)) { IsBackground = true }.Start();
    }

    public void Send(string line)
    {
        link?.Send(line);
    }

    public void Abort()
    {
        Disconnect();
    }

    public void Disconnect()
    {
        link?.Close();
        link = null;
    }
}
