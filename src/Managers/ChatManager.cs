using System.Collections.Generic;

namespace Galletor.Hunter.Managers
{
    /// <summary>
    /// Chat on Config.CHATHOST:CHATPORT; keeps which channels are joined.
    /// </summary>
    public class ChatManager
    {
        private static readonly ChatManager mInstance = new ChatManager();

        public static ChatManager Instance { get { return mInstance; } }

        private readonly List<string> mChannels = new List<string>();

        public void JoinWorldChannel()
        {
            if (!mChannels.Contains("world")) mChannels.Add("world");
        }

        public void JoinLeagueChannel(string societyId)
        {
            string channel = "league_" + societyId;
            mChannels.RemoveAll(c => c.StartsWith("league_"));
            mChannels.Add(channel);
        }

        public void Disconnect()
        {
            mChannels.Clear();
        }
    }
}
