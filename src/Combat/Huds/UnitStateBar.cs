using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Huds {
	/// <summary>
	/// HP bar of one unit (or the shared boss bar). Follows Properties.Hp / MaxHp.
	/// </summary>
	public class UnitStateBar : MonoBehaviour {
		public Slider HpSlider;
		public bool IsBossBar;

		public Unit Unit { get; set; }

		public float Percent {
			get {
				if (Unit == null || Unit.Properties.MaxHp <= 0) { return 0f; }
				return (float)Unit.Properties.Hp / Unit.Properties.MaxHp;
			}
		}

		public void destoryUnit() {
			Unit = null;
			if (IsBossBar) {
				gameObject.SetActive(false);
			} else {
				Destroy(gameObject);
			}
		}

		protected void Update() {
			if (Unit == null || HpSlider == null) { return; }
			HpSlider.value = Percent;
		}
	}
}
