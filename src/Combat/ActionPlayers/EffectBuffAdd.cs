using System;
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Events;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    [ActionHandler("buff_add")]
    public class EffectBuffAdd : BuffActionPlayer
    {
        public EffectBuffAdd()
        {
        }
        
        public override IEnumerator Play(ActionInfo action)
        {
            BuffPlayer buffPlayer = CreatePlayer(action.val);
            
            Unit from = CombatLogPlayer.Map.GetUnitById(action.from.id);
            // The buff is added to the unit before its add animation plays.
            UnitBuff buff = from.Buffs.Add<UnitBuff>(action.val);
            
            yield return StartCoroutine(buffPlayer.PlayAdd(action));
            
            // Subscribed only after PlayAdd finishes, so a removal during the add animation starts
            // no remove animation. The match is by reference to this buff instance, and the
            // handler unsubscribes itself once its buff is removed.
            EventHandler<CollectionChangeEventArgs> handler = null;
            handler = (sender, args) =>
            {
                if (args.Method == CollectionChangeMethod.Remove && (UnitBuff) args.Item == buff)
                {
                    from.Buffs.Changed -= handler;
                    StartCoroutine(buffPlayer.PlayRemove(action));
                }
            };
            from.Buffs.Changed += handler;
        }
    }
}
