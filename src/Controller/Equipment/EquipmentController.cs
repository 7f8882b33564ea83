/*
 * Sends an equip request to the server and, on success, applies the returned bag change and worn
 * set before calling back.
 */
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
    public class EquipmentController : Singleton<EquipmentController> {

        /// <summary>
        /// Wears the chosen piece in the part (Equip.fitup); the reply's bag change and worn set are applied, then done runs.
        /// </summary>
        public void Fitup(EquipmentPart part, Model.Equipment.EquipmentVO vo, System.Action done) {
            var wf = new WWWForm();
            // The part is sent as its ToString text, together with the chosen item's ids and
            // level.
            wf.AddField("type", part.ToString());
            wf.AddField("userItemId", vo.UserItemId);
            wf.AddField("itemId", vo.ItemId);
            wf.AddField("level", vo.Level);
            HTTP.JsonAct(Config.UrlConfig.EQUIP_FITUP, wf, ret => {
                // Any non-zero code returns here, so done is never called for a failed request.
                if (ret.code != 0)
                    return;
                // The bag change is applied before the worn set, and done runs last, after both
                // models are updated.
                Model.Package.PackageModel.Instance.ModifyPackage(ret.data["packageChange"].GetType<Model.Package.PackageChangeVO>());
                Model.User.UserModel.Instance.SetEquips(ret.data["equip"].GetType<Equips>());
                done();
            }, true, true);
        }
    }
}
