namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// ItemVO.type; equipment is 2 (as EquipmentModel and SmeltController test).
    /// </summary>
    public enum PackageType
    {
        Equip = 2,
    }
}
