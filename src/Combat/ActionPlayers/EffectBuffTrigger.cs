/*
 * Starts playback of every effect of every target through the log player without waiting for any
 * of them, so they run side by side and Play ends on its first step.
 */
using System.Collections;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    [ActionHandler("buff_trigger")]
    public class EffectBuffTrigger : ActionPlayer
    {
        public EffectBuffTrigger()
        {
        }
        
        public override IEnumerator Play(ActionInfo action)
        {
            foreach (ActionInfo toAction in action.to)
            {
                foreach (ActionInfo effectAction in toAction.effect)
                {
                    StartCoroutine(CombatLogPlayer.Play(effectAction, false));
                }
            }
            yield break;
        }
    }
}
