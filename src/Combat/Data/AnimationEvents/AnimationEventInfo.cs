namespace Galletor.Hunter.Combat.Data.AnimationEvents {
	/// <summary>
	/// Per-model config read from Models/Units/{type}/{type}.
	/// </summary>
	public class AnimationEventInfo {
		public float Scale;
	}
}
