/*
 * Builds one clickable text row for each worn piece across parts 0 to 9. Each part's piece is read
 * by reflection from the Equips field named after the part. Empty parts and pieces without item
 * data are skipped. A row click closes the dialog and passes the part and piece to onChosen.
 */
using System;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// Lists the player's worn pieces, one row per part; a row click hands the part and piece back and closes.
	/// </summary>
	[RequirePrefab ("GUI/Forge/WeaponListDialog")]
	public class WeaponListDialog : DialogBase
	{
		public GameObject List;

		public void Init (AttrUserInfoVO user, Action<EquipmentPart, PackageInfoVO> onChosen)
		{
			isClickMaskClose = true;
			var equips = user.equip;
			for (int i = 0; i < 10; i++) {
				var part = (EquipmentPart)i;
				// Each EquipmentPart name from 0 to 9 must match a field of Equips, or GetField
				// returns null.
				var piece = equips == null ? null : (PackageInfoVO)typeof(Equips).GetField (part.ToString ()).GetValue (equips);
				if (piece == null || piece.ItemVO == null)
					continue;
				var row = new GameObject (part.ToString ());
				row.AddComponent<RectTransform> ();
				row.transform.SetParent (List.transform, false);
				var label = new GameObject ("Text");
				label.AddComponent<RectTransform> ();
				label.transform.SetParent (row.transform, false);
				label.AddComponent<Text> ().text = string.Format ("{0} {1} +{2} {3}", EquipmentPartEntity.Entitys [part.ToString ()].Name, piece.ItemVO.name, piece.level, piece.EquipmentVO.Power);
				// part and piece are declared inside the loop, so each row's handler keeps its own
				// pair.
				EventTriggerListener.Get (row).onClick = go => {
					close ();
					onChosen (part, piece);
				};
			}
		}
	}
}
