/*
 * Applies an HP or MP change of action.val to the source unit, chosen by the config key type, and
 * shows floating text for it. Afterwards the camera shakes when the shake key is true, whether or
 * not a type was configured, and the tween step gets the text object if one was shown.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.ActionPlayers
{
    [ActionHandler("property_modify")]
    public class PropertyModify : ActionPlayer
    {
        public PropertyModify()
        {
        }

        public override IEnumerator Play(ActionInfo action)
        {
            Unit from = this.Map.GetUnitById(action.from.id);
            GameObject text = null;
            UnitPropertyType type;
            if (TryGetConfig("type", out type))
            {
                switch (type)
                {
                    case UnitPropertyType.Hp:
                        // A zero change updates nothing and shows no text, so text stays null and
                        // the tween step is skipped.
                        if (action.val != 0)
                        {
                            // Adds the signed change to the current value, e.g. Hp 100 with val
                            // -30 gives 70.
                            from.Properties.SetHp(from.Properties.Hp + action.val);
                            string prefixText;
                            // isCrit is true whenever the prefix_text key is present, whatever its
                            // value.
                            bool isCrit = TryGetConfig("prefix_text", out prefixText);
                            text = Hud.ShowFloatText(from, action.val, isCrit);
                        }
                        break;
                    case UnitPropertyType.Mp:
                        if (action.val != 0)
                        {
                            from.Properties.SetMp(from.Properties.Mp + action.val);
                            text = Hud.ShowMpFloatText(from, action.val);
                        }
                        break;
                }
            }
            performCameraShake();
            if (text != null)
            {
                playTween(text);
            }
            yield break;
        }
        
        private string getText(ActionInfo action)
        {
            string prefixText = null;
            if (TryGetConfig("prefix_text", out prefixText))
            {
                // Builds the label, e.g. prefix "+" and val 25 gives "+25"; without the key it is
                // just the number.
                return prefixText + action.val;
            }
            return action.val.ToString();
        }

        /// <summary>
        /// Reads the first six characters as hex red, green and blue pairs with full alpha, e.g.
        /// "FF8000" gives 255, 128, 0; shorter or non-hex text throws.
        /// </summary>
        private Color hexToColor(string text)
        {
            byte r = byte.Parse(text.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(text.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(text.Substring(4, 2), NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }

        private void playTween(GameObject text)
        {
            string tweenId;
            if (!TryGetConfig("tween", out tweenId))
            {
                return;
            }
        }

        private void performCameraShake()
        {
            bool shake;
            if (TryGetConfig("shake", out shake) && shake)
            {
                CombatCamera.Main.Shake();
            }
        }

        private bool tryGetColorFromConfig(string key, out Color color)
        {
            // Falls back to white and returns false when the key is missing.
            color = Color.white;
            string colorText;
            if (!TryGetConfig(key, out colorText))
            {
                return false;
            }
            color = hexToColor(colorText);
            return true;
        }
    }
}
