/*
 * Maps spell ids to action players. At construction it scans the assembly for classes tagged with
 * ActionHandlerAttribute and keys their types by handler id. Create resolves a spell id to an
 * action config, looks up that config's HandlerId and builds a fresh player bound to the given log
 * player and the config's Parameter. Any failed lookup logs a warning and returns one shared
 * EmptyActionPlayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Combat.ActionPlayers;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat
{
    /// <summary>
    /// 技能策略工厂.
    /// </summary>
    public class ActionPlayerFactory
    {
        private readonly CombatPlayerConfigInfo mConfig;
        private readonly Dictionary<string, Type> mActionHandlerTypes = new Dictionary<string, Type>();
        
        public ActionPlayerFactory(CombatPlayerConfigInfo config)
        {
            mConfig = config;
            initialize();
        }
        
        /// <summary>
        /// Shared by every factory and never bound to a CombatLogPlayer; this works because its
        /// Play touches neither Hud nor Map.
        /// </summary>
        private static readonly EmptyActionPlayer mEmptyActionHandler = new EmptyActionPlayer();

        public ActionPlayer Create(CombatLogPlayer combatLogPlayer, int spellId)
        {
            ActionConfigInfo actionConfigInfo = getSpellHandlerConfig(spellId);
            if (actionConfigInfo == null)
            {
                Debug.LogWarning("[Combat]Can't find action handler for spell id -> " + spellId);
                return mEmptyActionHandler;
            }
            Type type;
            if (!mActionHandlerTypes.TryGetValue(actionConfigInfo.HandlerId, out type))
            {
                Debug.LogWarning("[Combat]Can't find action handler id -> " + actionConfigInfo.HandlerId);
                return mEmptyActionHandler;
            }
            // Needs a public parameterless constructor, and the cast throws if a tagged class does
            // not derive from ActionPlayer.
            ActionPlayer handler = (ActionPlayer) Activator.CreateInstance(type);
            handler.CombatLogPlayer = combatLogPlayer;
            handler.Config = actionConfigInfo.Parameter;
            return handler;
        }
        
        private ActionConfigInfo getSpellHandlerConfig(int spellId)
        {
            int actionId = spellId;
            // Ids above 10000 are skill ids: if the skill exists, a config keyed by the spell id
            // itself wins, otherwise the skill's ini_id is used, e.g. 10023 with no own config and
            // ini_id 5 resolves config 5. Other ids, and unknown skills, look up the id as is.
            if (spellId > 10000)
            {
                SkillVO skill = Singleton<StaticHttpData>.Instance.GetSkill(spellId);
                if (skill != null)
                {
                    ActionConfigInfo handlerConfig = getSpellHandlerConfigByActionId(spellId);
                    if (handlerConfig != null)
                    {
                        return handlerConfig;
                    }
                    actionId = skill.ini_id;
                }
            }
            return getSpellHandlerConfigByActionId(actionId);
        }
        
        private ActionConfigInfo getSpellHandlerConfigByActionId(int actionId)
        {
            IEnumerable<ActionConfigInfo> configs = mConfig.ActionConfigs.Where(actionConfig => actionConfig.Id == actionId);
            // SingleOrDefault returns null for no match and throws if two configs share the id.
            return configs.SingleOrDefault();
        }

        private void initialize()
        {
            Type attributeType = typeof (ActionHandlerAttribute);
            var pairs =
                Assembly.GetExecutingAssembly()
                    .GetTypes()
                    .Select(type => new
                    {
                        type,
                        attribute = (ActionHandlerAttribute) type.GetCustomAttributes(attributeType, false).SingleOrDefault(),
                    })
                    .Where(a=>!a.type.IsAbstract && a.attribute != null)
                    .Select(a=> new
                        {
                            a.attribute.HandlerId,
                            a.type,
                        });
            foreach (var pair in pairs)
            {
                // Add throws on a duplicate HandlerId, so each id may tag only one non-abstract
                // class.
                mActionHandlerTypes.Add(pair.HandlerId, pair.type);
            }
            Debug.Log(string.Format("[Combat]{0} spell handlers loaded.", mActionHandlerTypes.Count));
        }
    }
}
