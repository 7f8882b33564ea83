using Galletor.Hunter.Framework.Manager;

namespace Galletor.Hunter.Manager
{
    /// <summary>
    /// Public face of the resource path rules of BaseResourceManager.
    /// </summary>
    public static class ResourceManager
    {
        public static string GetPath(bool isDynamic, bool isLocalized, string relativePath)
        {
            return BaseResourceManager.GetPath(isDynamic, isLocalized, relativePath);
        }
    }
}
