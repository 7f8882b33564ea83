/*
 * Declares an empty non-generic ControllerBase and the generic ControllerBase<T>, which derives
 * from it and implements IController.
 */
using UnityEngine;

namespace Galletor.Hunter.Framework
{
    public class ControllerBase
    {
        public ControllerBase()
        {
        }
    }
}
namespace Galletor.Hunter.Framework
{
    public partial class ControllerBase<T> : ControllerBase, IController
    {
    }
}
