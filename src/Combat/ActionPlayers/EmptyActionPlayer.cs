/*
 * Fallback player the factory returns when a spell has no config or handler; Play ends at once and
 * needs no bound CombatLogPlayer.
 */
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    /// <summary>
    /// 空.
    /// </summary>
    [ActionHandler("empty")]
    public class EmptyActionPlayer : ActionPlayer
    {
        public EmptyActionPlayer()
        {
        }
        
        public override IEnumerator Play(ActionInfo action)
        {
            yield break;
        }
    }
}
