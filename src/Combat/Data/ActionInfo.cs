namespace Galletor.Hunter.Combat.Data {
	/// <summary>
	/// One step of a fight log. Rounds, their targets (to) and the effects on each target share this shape.
	/// sid is the spell/action id handed to ActionPlayerFactory; id is the unit pid of from/to entries.
	/// </summary>
	public class ActionInfo {
		public int sid;
		public string id;
		public int val;
		public ActionInfo from;
		public ActionInfo[] to;
		public ActionInfo[] effect;
	}
}
