// Stand-in for the game's chat server: one JSON object a line over TCP on loopback; relays a channel's chat to its members and sends the game server's pushes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        sealed class ChatClient
        {
            public StreamWriter Writer;
            public string Uid = "";
            public readonly HashSet<string> Channels = new HashSet<string>();
        }

        readonly List<ChatClient> chatClients = new List<ChatClient>();
        TcpListener chatListener;

        /// <summary>The chat port (Index.main's serverInfo.chatPort); the listener starts on first use.</summary>
        public int ChatPort
        {
            get
            {
                lock (chatClients)
                {
                    if (chatListener == null)
                    {
                        chatListener = new TcpListener(IPAddress.Loopback, 0);
                        chatListener.Start();
                        new Thread(ChatAccept) { IsBackground = true, Name = "StandInChat" }.Start();
                    }
                    return ((IPEndPoint)chatListener.LocalEndpoint).Port;
                }
            }
        }

        void ChatAccept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = chatListener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                new Thread(() => ChatServe(tcp)) { IsBackground = true }.Start();
            }
        }

        /// <summary>{"type":"join"|"leave","channel","uid"} and {"type":"chat","channel","msg"} from a client.</summary>
        void ChatServe(TcpClient tcp)
        {
            var client = new ChatClient { Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
            lock (chatClients)
                chatClients.Add(client);
            try
            {
                var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JObject msg;
                    try
                    {
                        msg = JObject.Parse(line);
                    }
                    catch (JsonReaderException)
                    {
                        continue;
                    }
                    string channel = (string)msg["channel"] ?? "";
                    lock (chatClients)
                    {
                        switch ((string)msg["type"])
                        {
                            case "join":
                                client.Uid = (string)msg["uid"] ?? "";
                                client.Channels.Add(channel);
                                break;
                            case "leave":
                                client.Channels.Remove(channel);
                                break;
                            case "chat":
                                if (client.Channels.Contains(channel))
                                    Send(chatClients.Where(c => c.Channels.Contains(channel)), new JObject { ["type"] = "chat", ["channel"] = channel, ["msg"] = (string)msg["msg"] ?? "" });
                                break;
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                lock (chatClients)
                    chatClients.Remove(client);
                tcp.Close();
            }
        }

        /// <summary>A push from the game server to the player's chat connections.</summary>
        public void Push(string uid, JObject msg)
        {
            lock (chatClients)
                Send(chatClients.Where(c => c.Uid == uid), msg);
        }

        static void Send(IEnumerable<ChatClient> clients, JObject msg)
        {
            string line = msg.ToString(Formatting.None);
            foreach (ChatClient c in clients.ToList())
            {
                try
                {
                    c.Writer.WriteLine(line);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
