/*
 * A plain data holder for one bag entry: user item id, item id, level text and count.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Package;

namespace Galletor.Hunter.View.Package
{
    public class PackageInfo
    {
        public int userItemId;
        public int itemId;
        public string level;
        public int num;   
    }
}
