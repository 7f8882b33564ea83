/*
 * Creates the combat HUD's UI objects as children of its own transform: a bar per unit, one shared
 * boss bar and coloured floating numbers. The numbers destroy themselves after FloatTextDuration
 * seconds. Each position is copied from the unit's world position into the child's local position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Huds {
	/// <summary>
	/// Sits on the scene object "Canvas - CombatHud": unit HP bars, the shared boss bar and floating numbers.
	/// </summary>
	public class CombatHud : MonoBehaviour {
		public const float FloatTextDuration = 1f;
		private UnitStateBar mBossBar;

		public GameObject ShowUnitBar(Unit unit) {
			var bar = createBar("UnitBar");
			// This moves unit.HPbar, not the bar just created, and does nothing while HPbar is
			// null.
			MoveUnitBar(unit);
			return bar.gameObject;
		}

		public GameObject ShowBossUnitBar() {
			// The boss bar is built once and afterwards only reactivated, so every boss fight
			// shares it.
			if (mBossBar == null) {
				mBossBar = createBar("BossBar");
				mBossBar.IsBossBar = true;
			}
			mBossBar.gameObject.SetActive(true);
			return mBossBar.gameObject;
		}

		public void MoveUnitBar(Unit unit) {
			if (unit.HPbar == null) { return; }
			unit.HPbar.transform.localPosition = unit.Transform.position;
		}

		public GameObject ShowFloatText(Unit unit, int value, bool isCrit) {
			// Example: 25 shows "+25" in green and -40 shows "-40" in red. Any crit is yellow.
			// Zero shows "0" in red.
			return createText(unit, (value > 0 ? "+" : "") + value, isCrit ? Color.yellow : (value > 0 ? Color.green : Color.red));
		}

		public GameObject ShowMpFloatText(Unit unit, int value) {
			return createText(unit, (value > 0 ? "+" : "") + value, Color.blue);
		}

		private UnitStateBar createBar(string name) {
			var go = new GameObject(name);
			go.transform.SetParent(transform, false);
			var bar = go.AddComponent<UnitStateBar>();
			bar.HpSlider = go.AddComponent<Slider>();
			return bar;
		}

		private GameObject createText(Unit unit, string content, Color color) {
			var go = new GameObject("FloatText");
			go.transform.SetParent(transform, false);
			go.transform.localPosition = unit.Transform.position;
			var text = go.AddComponent<Text>();
			text.text = content;
			text.color = color;
			StartCoroutine(destroyLater(go));
			return go;
		}

		private IEnumerator destroyLater(GameObject go) {
			yield return new WaitForSeconds(FloatTextDuration);
			// The null check covers the object having been destroyed during the wait.
			if (go != null) { Destroy(go); }
		}
	}
}
