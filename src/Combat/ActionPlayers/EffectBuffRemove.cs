/*
 * Removes from the source unit the first buff whose Id equals action.from.val, then creates a
 * player for buff action.val and waits for its remove animation; the buff list changes before the
 * animation starts.
 */
using System.Collections;
using System.Linq;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    [ActionHandler("buff_remove")]
    public class EffectBuffRemove : BuffActionPlayer
    {
        public EffectBuffRemove()
        {
        }

        public override IEnumerator Play(ActionInfo action)
        {
            Unit from = CombatLogPlayer.Map.GetUnitById(action.from.id);
            UnitBuff buffToRemove = from.Buffs.Items.FirstOrDefault(buff => buff.Id == action.from.val);
            from.Buffs.Remove(buffToRemove);

            BuffPlayer buffPlayer = CreatePlayer(action.val);
            
            yield return StartCoroutine(buffPlayer.PlayRemove(action));
        }
    }
}
