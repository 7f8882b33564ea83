/*
 * Names the kinds of equipment dialog; Equip is the only one.
 */
namespace Galletor.Hunter.View.Equipment
{
	public enum EquipmentDialogType
	{
		Equip
	}
}
