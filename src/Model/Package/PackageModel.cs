/*
 * Keeps the player's bag: slot count, next open time and a list of item stacks keyed by
 * userItemId. GetBag fetches the whole bag and SetBag replaces it, handing the worn pieces to
 * UserModel and starting the slot countdown. ModifyPackage then applies a reply's adds, updates
 * and deletes, in that order. Each of these raises PackageDataChanged once, after all edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package.Element;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;

namespace Galletor.Hunter.Model.Package
{
	/// <summary>
	/// The player's bag. Bag.getBag answers {"slot", "nextOpenTime", "items": [PackageInfoVO...], "equip": Equips (the worn pieces)}.
	/// </summary>
	public class PackageModel : Singleton<PackageModel>
	{
		private readonly PackageVO _packageVO = new PackageVO ();

		private readonly List<PackageInfoVO> _items = new List<PackageInfoVO> ();

		public event Action PackageDataChanged;

		public PackageVO PackageVO {
			get { return _packageVO; }
		}

		public IEnumerable<PackageInfoVO> BagItems {
			get { return _items; }
		}

		/// <summary> Display order: by item type, better quality first, then item id, higher level first. </summary>
		public List<PackageInfoVO> BagSortedItems {
			get {
				// Stacks whose itemId has no static ItemVO sort last by type and count as quality
				// 0, so a missing config entry does not throw here.
				return _items.OrderBy (i => i.ItemVO == null ? int.MaxValue : i.ItemVO.type)
					.ThenByDescending (i => i.ItemVO == null ? 0 : i.ItemVO.quality)
					.ThenBy (i => i.itemId).ThenByDescending (i => i.level).ToList ();
			}
		}

		public bool IsFull {
			// Counts stacks, not amounts; before any SetBag, slot is 0, so an empty bag reads as
			// full.
			get { return _items.Count >= _packageVO.slot; }
		}

		public void GetBag ()
		{
			HTTP.JsonAct (UrlConfig.PACKAGE_GET, null, ret => {
				// On a failed reply only the message is logged, and the held bag stays as it was.
				if (ret.code != RetCode.Success) {
					MLogger.Log (ret.msg);
					return;
				}
				SetBag (ret.data);
			});
		}

		/// <summary> Replaces the whole bag from a Bag.getBag reply. </summary>
		public void SetBag (JsonData data)
		{
			_packageVO.slot = (int)data ["slot"];
			_packageVO.nextOpenTime = (int)data ["nextOpenTime"];
			// Cleared before refilling, so stacks the server no longer lists do not survive; a
			// missing items key leaves the bag empty.
			_items.Clear ();
			if (data ["items"] != null)
				_items.AddRange (data ["items"].GetType<PackageInfoVO[]> ());
			if (data ["equip"] != null)
				Singleton<UserModel>.Instance.SetEquips (data ["equip"].GetType<Equips> ());
			StartSlotTimer ();
			Changed ();
		}

		/// <summary> Once the bag is known, a TimeController counts down the free opening of the next slot. </summary>
		private void StartSlotTimer ()
		{
			var timer = TimeController._instance;
			if (timer == null) {
				var go = new GameObject ("TimeController");
				UnityEngine.Object.DontDestroyOnLoad (go);
				timer = go.AddComponent<TimeController> ();
			}
			// For example, with 30 open slots the countdown targets slot 31, but only if the
			// static bag table has that slot and the timer is not already on it.
			int next = _packageVO.slot + 1;
			if (timer.Index != next && Singleton<StaticHttpData>.Instance.GetBag (next) != null)
				timer.StartTime (0, next);
		}

		public int GetItemNumById (int itemId, bool IsJcmj = false)
		{
			// Sums over every stack of the item, since one itemId can span several userItemIds.
			return _items.Where (i => i.itemId == itemId).Sum (i => i.num);
		}

		public PackageInfoVO GetItemByItemId (int itemId)
		{
			return _items.FirstOrDefault (i => i.itemId == itemId);
		}

		public void ModifyPackage (PackageChangeVO change)
		{
			if (change == null)
				return;
			if (change.addItems != null) {
				foreach (var add in change.addItems) {
					var held = Find (add.userItemId);
					// A known userItemId gets the gained num added to its stack in place; an
					// unknown one is appended as sent.
					if (held == null)
						_items.Add (add);
					else
						held.num += add.num;
				}
			}
			if (change.updateItems != null) {
				// Passes notify false, so Changed fires only once, at the end.
				foreach (var update in change.updateItems)
					ModifyPackageItem (update, false);
			}
			if (change.delItems != null) {
				foreach (var del in change.delItems)
					DelPackageItem (del, false);
			}
			Changed ();
		}

		/// <summary> Replaces the stack with the same userItemId (adds it when new); notify raises PackageDataChanged. </summary>
		public void ModifyPackageItem (PackageInfoVO item, bool notify)
		{
			var index = _items.FindIndex (i => i.userItemId == item.userItemId);
			if (index < 0)
				_items.Add (item);
			else
				_items [index] = item;
			if (notify)
				Changed ();
		}

		public void DelPackageItem (PackageInfoVO item, bool notify)
		{
			_items.RemoveAll (i => i.userItemId == item.userItemId);
			if (notify)
				Changed ();
		}

		private PackageInfoVO Find (int userItemId)
		{
			return _items.FirstOrDefault (i => i.userItemId == userItemId);
		}

		private void Changed ()
		{
			if (PackageDataChanged != null)
				PackageDataChanged ();
		}
	}
}
