// Stand-in for the game server: who has applied to a guild (test look-up of the guild state kept for the run).
using System.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>The uids that applied to the guild of that name.</summary>
        public string[] GuildApplies(string guildName)
        {
            lock (gate)
                return guilds.Where(g => (string)g["name"] == guildName).SelectMany(g => g["applies"]?.Select(u => (string)u) ?? new string[0]).ToArray();
        }
    }
}
