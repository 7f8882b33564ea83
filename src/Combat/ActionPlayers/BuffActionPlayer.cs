/*
 * Base for buff actions; its static factory is shared by all subclasses and built lazily from the
 * Config of the first caller's CombatLogPlayer, with later callers reusing it.
 */
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    public abstract class BuffActionPlayer : ActionPlayer
    {
        private static BuffPlayerFactory mFactory;
        
        protected BuffActionPlayer()
        {
        }
        
        protected BuffPlayer CreatePlayer(int buffId)
        {
            if (mFactory == null)
            {
                mFactory = new BuffPlayerFactory(CombatLogPlayer.Config);
            }
            return mFactory.Create(CombatLogPlayer, buffId);
        }
    }
}
