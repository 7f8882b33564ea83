namespace Galletor.Hunter.Controller.Attribute
{
	/// <summary>
	/// Panels of the attribute screen; the artifact names are sent to the server as "type".
	/// </summary>
	public enum ArtifactType
	{
		Attribute,
		eternal,
		mount,
		likewise,
		godhead
	}
}
