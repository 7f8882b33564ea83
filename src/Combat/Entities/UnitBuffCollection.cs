/*
 * Creates a "Buff"+id GameObject with a T component, sets its Id and adds it to this collection.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities {
	public class UnitBuffCollection : ComponentCollection<UnitBuff> {
		protected override string Name {
			get { return "Buffs"; }
		}

		public T Add<T>(int id) where T : UnitBuff {
			var buff = new GameObject("Buff" + id).AddComponent<T>();
			buff.Id = id;
			Add(buff);
			return buff;
		}
	}
}
