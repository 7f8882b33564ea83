/*
 * Handles dodge actions with no visual: Play ends on its first step without yielding anything.
 */
using System.Collections;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    [ActionHandler("effect_dodge")]
    public class EffectDodge : ActionPlayer
    {
        public EffectDodge()
        {
        }
        
        public override IEnumerator Play(ActionInfo action)
        {
            yield break;
        }
    }
}
