using Galletor.Hunter.View.Equipment;
using UnityEngine;
using Galletor.Hunter.Model.Attribute;
using LitJson;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.Equipment {
    /// <summary>
    /// Declares nothing of its own; everything it has comes from
    /// Singleton&lt;EquipmentController&gt;.
    /// </summary>
    public class EquipmentController : Singleton<EquipmentController> {

    }
}
