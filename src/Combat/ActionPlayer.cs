/*
 * Base for coroutine players that each animate one combat-log action. The factory creates them,
 * binds a CombatLogPlayer once and passes per-action JSON config. Subclasses implement Play and
 * use the shared helpers for config lookup, HUD and map access, approaching a target and waiting
 * for animation signals, all of which run coroutines on the bound CombatLogPlayer.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;

namespace Galletor.Hunter.Combat
{
    /// <summary>
    /// 抽象技能战斗行为.
    /// </summary>
    public abstract class ActionPlayer
    {
        private CombatLogPlayer mCombatLogPlayer;
        
        public abstract IEnumerator Play(ActionInfo action);
        
        protected ActionPlayer()
        {
        }
        
        public CombatLogPlayer CombatLogPlayer
        {
            get { return mCombatLogPlayer; }
            // Write-once: any assignment after a non-null value throws, so a player stays bound to
            // one log player. Hud, Map and StartCoroutine throw NullReferenceException until it is
            // set.
            set
            {
                if (mCombatLogPlayer != null)
                {
                    throw new InvalidOperationException();
                }
                mCombatLogPlayer = value;
            }
        }

        public JObject Config { get; set; }
        
        public CombatHud Hud
        {
            get { return CombatLogPlayer.Hud; }
        }
        
        public Map Map
        {
            get { return CombatLogPlayer.Map; }
        }
        
        public bool TryGetConfig<T>(string path, out T value)
        {
            value = default(T);
            if (Config == null) { return false; }
            // The path is a JSONPath; with errorWhenNoMatch false a missing path yields null, so
            // the method returns false with value left at its default.
            JToken token = Config.SelectToken(path, false);
            if (token == null) { return false; }
            value = token.ToObject<T>();
            return true;
        }
        
        protected IEnumerator Approach(Unit fromUnit, Unit toUnit)
        {
            fromUnit.Movement.StopDistance = 3.5f;
            fromUnit.Movement.Follow(toUnit, true);
            while (fromUnit.Movement.IsMoving)
            {
                yield return null;
            }
        }
        
        protected Coroutine StartCoroutine(IEnumerator coroutine)
        {
            return CombatLogPlayer.StartCoroutine(coroutine);
        }
        
        protected IEnumerator WaitForSignal(UnitAnimation animation, string eventName)
        {
            bool isDone = false;

            Action handler = null;
            // Declared before assignment so the lambda can remove itself, which it does on the
            // first event; if the event never fires, the loop below never ends.
            handler = () =>
            {
                isDone = true;
                animation.Signal.RemoveListener(eventName, handler);
            };

            animation.Signal.AddListener(eventName, handler);

            while (!isDone)
            {
                yield return null;
            }
        }
    }
}
