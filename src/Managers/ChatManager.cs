/*
 * Keeps one TCP connection to the chat server and the list of channels the player has joined. The
 * first join connects. A background thread then reads lines into a concurrent queue, and a
 * coroutine on M6Main drains that queue on the main thread, parsing each line as JSON and
 * dispatching it by type to the HUD or the adventure models. The reader and the pump are tied to
 * the client they started with, so once Disconnect runs or the client changes, they stop
 * delivering. Join and leave messages are written synchronously, one line each.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using Galletor.Framework.Log;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Managers
{
    /// <summary>
    /// Chat on Config.CHATHOST:CHATPORT: one JSON object a line over TCP. The game sends {"type":"join"|"leave","channel","uid"};
    /// the server sends a channel's chat ({"type":"chat","channel","msg"}, msg in the NormalChatData schema) and its pushes
    /// (senceCopyFight, senceCopyJoin, abattoirMatch, abattoirFight, abattoirInvite, abattoirTeam), handed on in the frame loop.
    /// </summary>
    public class ChatManager
    {
        private static readonly ChatManager mInstance = new ChatManager();

        public static ChatManager Instance { get { return mInstance; } }

        /// <summary>
        /// The channels the player wants; a channel stays listed even if connecting failed, until
        /// Disconnect clears the list.
        /// </summary>
        private readonly List<string> mChannels = new List<string>();
        /// <summary>
        /// Filled by the reader thread and emptied by pump on the main thread, which is why a
        /// concurrent queue is used.
        /// </summary>
        private readonly ConcurrentQueue<string> mInbox = new ConcurrentQueue<string>();
        /// <summary>
        /// Null means not connected. The reader and pump of a connection compare their own client
        /// with this field to know whether they are still current.
        /// </summary>
        private TcpClient mClient;
        private StreamWriter mWriter;

        public void JoinWorldChannel()
        {
            join("world");
        }

        /// <summary>Leaves the previous guild's channel; "0" or "" (no guild) joins none.</summary>
        public void JoinLeagueChannel(string societyId)
        {
            // FindAll returns a copy, so mChannels can be changed inside the loop.
            foreach (string old in mChannels.FindAll(c => c.StartsWith("league_")))
            {
                mChannels.Remove(old);
                send("leave", old);
            }
            // For example, societyId "42" joins league_42.
            if (!string.IsNullOrEmpty(societyId) && societyId != "0") join("league_" + societyId);
        }

        public void Disconnect()
        {
            mChannels.Clear();
            // Closing ends the reader's ReadLine, and setting mClient to null stops both the
            // thread's enqueueing and the pump loop.
            if (mClient != null) mClient.Close();
            mClient = null;
            mWriter = null;
            string line;
            // Discards lines that arrived but were not yet handed on.
            while (mInbox.TryDequeue(out line)) { }
        }

        private void join(string channel)
        {
            if (!mChannels.Contains(channel)) mChannels.Add(channel);
            // If connecting fails, the channel stays listed but no join is sent. A later join
            // connects again but sends join only for its own channel.
            if (connect()) send("join", channel);
        }

        private void send(string type, string channel)
        {
            // Without a connection, the message is skipped.
            if (mWriter == null) return;
            var msg = new JsonData();
            msg["type"] = type;
            msg["channel"] = channel;
            msg["uid"] = Singleton<UserModel>.Instance.Uid;
            try
            {
                mWriter.WriteLine(msg.ToJson());
            }
            catch (IOException e)
            {
                // A failed write is logged, and the connection is kept.
                MLogger.LogWarning("chat: " + e.Message);
            }
        }

        private bool connect()
        {
            // Any existing client is reused.
            if (mClient != null) return true;
            // An empty host turns chat off without trying to connect.
            if (string.IsNullOrEmpty(Framework.Config.Config.CHATHOST)) return false;
            var client = new TcpClient();
            try
            {
                // Connect blocks the calling thread until it succeeds or throws.
                client.Connect(Framework.Config.Config.CHATHOST, Framework.Config.Config.CHATPORT);
            }
            catch (SocketException e)
            {
                MLogger.LogWarning("chat: " + e.Message);
                return false;
            }
            mClient = client;
            // UTF8Encoding(false) writes no byte-order mark, so the first line sent starts
            // directly with its JSON. AutoFlush sends each line immediately.
            mWriter = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            // The thread captures this client; after a reconnect it still reads but no longer
            // enqueues.
            new Thread(() =>
            {
                try
                {
                    string line;
                    // A null line means the server closed the stream. The thread then ends, while
                    // pump keeps waiting until mClient changes.
                    while ((line = reader.ReadLine()) != null)
                        if (client == mClient) mInbox.Enqueue(line);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true, Name = "Chat" }.Start();
            // One pump per connection; it ends once mClient no longer refers to this client.
            M6Main.Instance.StartCoroutine(pump(client));
            return true;
        }

        /// <summary>Hands the lines that came in on to their handlers, each frame while this connection lasts.</summary>
        private IEnumerator pump(TcpClient client)
        {
            while (client == mClient)
            {
                string line;
                // Checking client again stops a batch part-way if a handler disconnects.
                while (client == mClient && mInbox.TryDequeue(out line))
                {
                    try
                    {
                        // A line that is not JSON, lacks a field or has a wrong type throws; it is
                        // logged, and the next line is still handled.
                        deliver(JsonMapper.ToObject(line));
                    }
                    catch (Exception e)
                    {
                        MLogger.LogWarning("chat: " + e);
                    }
                }
                // Lines arriving after this point wait for the next frame.
                yield return null;
            }
        }

        private void deliver(JsonData msg)
        {
            // A type with no case is ignored.
            switch ((string)msg["type"])
            {
                case "chat":
                    HUDController.Instance.SetNotice((string)msg["msg"]);
                    break;
                case "senceCopyFight":
                    Singleton<SenceCopyModel>.Instance.NewFight((string)msg["fightId"], (bool)msg["isContinue"]);
                    break;
                case "senceCopyJoin":
                    Singleton<SenceCopyModel>.Instance.NewJoin((int)msg["num"], (bool)msg["isFull"], (bool)msg["isLeader"]);
                    break;
                case "abattoirMatch":
                    Singleton<AbattoirModel>.Instance.Matching();
                    break;
                case "abattoirFight":
                    // GetType converts the units array to UnitInfo[].
                    Singleton<AbattoirModel>.Instance.Matched(msg["units"].GetType<UnitInfo[]>());
                    break;
                case "abattoirTeam":
                    Singleton<AbattoirModel>.Instance.TeamChanged(msg["team"]);
                    break;
                case "abattoirInvite":
                    Singleton<AbattoirModel>.Instance.Invited((int)msg["teamId"], (string)msg["content"]);
                    break;
            }
        }
    }
}
