namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// ItemVO.quality; 0 is white (no frame colour).
    /// </summary>
    public enum QualityType
    {
        GREEN = 1,
        BLUE = 2,
        PURPLE = 3,
        GOLD = 4,
    }
}
