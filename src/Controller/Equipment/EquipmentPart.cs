namespace Galletor.Hunter.Controller.Equipment
{
	/// <summary>
	/// Equipment slots; the name is sent to the server as "type".
	/// </summary>
	public enum EquipmentPart
	{
		helmet,
		clothe,
		pant,
		shoe,
		belt,
		necklace,
		ring1,
		ring2,
		jade,
		weapon
	}
}
