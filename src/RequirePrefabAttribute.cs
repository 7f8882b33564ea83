using System;

namespace Galletor.Hunter
{
    /// <summary>
    /// Names the prefab a MonoView is built from. Bundled prefabs go through BaseResourceManager.LoadUI.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RequirePrefabAttribute : Attribute
    {
        public RequirePrefabAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public bool Bundled { get; set; }
    }
}
