/*
 * Keeps the signed-in player's server data in one singleton: a UserVO, the equipped items and the
 * artifact progress values. RequestUserInfo posts the uid, and its callback feeds SetUserVO,
 * SetEquips and SetArtifactValues in that order. SetUserVO compares the new record with the old
 * one to trigger level-up and VIP effects, then raises userVOChanged. Most properties read
 * straight from the stored UserVO, so user info must be set before they are used. Clear drops both
 * records, so the next SetUserVO counts as a first login.
 */
using LitJson;
using System;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.User
{
	class UserModel : Singleton<UserModel>, IModel
	{
		private UserVO _userVO;
		private Equips _userEquips;
		public UserModel ()
		{
		}

		public event Action userVOChanged = null;

		/// <summary>
		/// Every comparison reads the previous _userVO, so it must run before the assignment below.
		/// A null previous record marks the first login and skips both effect checks.
		/// </summary>
		public void SetUserVO (UserVO vo)
		{
			var firstLogin = false;
			if (_userVO == null) {
				firstLogin = true;
			}
			if (_userVO != null && vo.lv > _userVO.lv) { //升级
				HUDController.Instance.ShowLvUpEffect (_userVO.lv, vo.lv);
				MpassportController.Instance ().SetGameStatus (GameStatusMode.UserLevelUp);
			}

			if (_userVO != null && vo.viplv != _userVO.viplv) {
				// The change is passed as an absolute difference, e.g. VIP 2 to 5 and VIP 5 to 2
				// both pass 3.
				CombatUIController.Instance.VipLvChange (Math.Abs (vo.viplv - _userVO.viplv));
				DialogSystem.Instance.ShowVIPLvUpdialog (vo.viplv);
			}

			_userVO = vo;

			if (userVOChanged != null) {
				userVOChanged ();
			}
			// LoginSuccess is reported only after listeners have seen the new record.
			if (firstLogin) {
				MpassportController.Instance ().SetGameStatus (GameStatusMode.LoginSuccess);
			}
		}

		public void SetEquips (Equips equips)
		{
			_userEquips = equips;
		}

		public void SetArtifactValues (JsonData jd)
		{
			ArtifactValues = jd.GetType<ArtifactValues> ();
		}

		public ArtifactValues ArtifactValues {
			get;
			private set;
		}

		/// <summary>
		/// Returns null when no equips are stored, when the slot is empty, or when the part is not
		/// one of the listed slots.
		/// </summary>
		public Model.Equipment.EquipmentVO GetUserEquipment (EquipmentPart part)
		{
			if (_userEquips == null)
				return null;
			switch (part) {
				case EquipmentPart.belt:
					return _userEquips.belt == null ? null : _userEquips.belt.EquipmentVO;
				case EquipmentPart.clothe:
					return _userEquips.clothe == null ? null : _userEquips.clothe.EquipmentVO;
				case EquipmentPart.helmet:
					return _userEquips.helmet == null ? null : _userEquips.helmet.EquipmentVO;
				case EquipmentPart.jade:
					return _userEquips.jade == null ? null : _userEquips.jade.EquipmentVO;
				case EquipmentPart.necklace:
					return _userEquips.necklace == null ? null : _userEquips.necklace.EquipmentVO;
				case EquipmentPart.pant:
					return _userEquips.pant == null ? null : _userEquips.pant.EquipmentVO;
				case EquipmentPart.ring1:
					return _userEquips.ring1 == null ? null : _userEquips.ring1.EquipmentVO;
				case EquipmentPart.ring2:
					return _userEquips.ring2 == null ? null : _userEquips.ring2.EquipmentVO;
				case EquipmentPart.shoe:
					return _userEquips.shoe == null ? null : _userEquips.shoe.EquipmentVO;
				case EquipmentPart.weapon:
					return _userEquips.weapon == null ? null : _userEquips.weapon.EquipmentVO;
				default:
					return null;
			}
		}

		/// <summary>
		/// Writes into the stored Equips with no check, so equips must have been set first; a part
		/// with no case is ignored.
		/// </summary>
		public void SetUserEquipment (EquipmentPart part, PackageInfoVO item)
		{
			switch (part) {
				case EquipmentPart.belt:
					_userEquips.belt = item;
					break;
				case EquipmentPart.clothe:
					_userEquips.clothe = item;
					break;
				case EquipmentPart.helmet:
					_userEquips.helmet = item;
					break;
				case EquipmentPart.jade:
					_userEquips.jade = item;
					break;
				case EquipmentPart.necklace:
					_userEquips.necklace = item;
					break;
				case EquipmentPart.pant:
					_userEquips.pant = item;
					break;
				case EquipmentPart.ring1:
					_userEquips.ring1 = item;
					break;
				case EquipmentPart.ring2:
					_userEquips.ring2 = item;
					break;
				case EquipmentPart.shoe:
					_userEquips.shoe = item;
					break;
				case EquipmentPart.weapon:
					_userEquips.weapon = item;
					break;
			}
		}

		public void RequestUserInfo ()
		{             
			var form = new WWWForm ();
			form.AddField ("uid", Uid);
			// The callback fills user, equipment and artifact data from one response, so all three
			// are replaced together.
			HTTP.JsonAct (UrlConfig.SHOW_USER_INFO, form, ret => {
				SetUserVO (ret.data ["user"].GetType<UserVO> ());
				SetEquips (ret.data ["equip"].GetType<Equips> ());
				SetArtifactValues (ret.Data ["advance"]);
			}, true, false);
		}

		/// <summary>
		/// Reads _userVO directly, so RequestUserInfo needs an earlier SetUserVO to supply the uid.
		/// </summary>
		public string Uid {
			get { 
				return _userVO.uid;
			}
		}

		public string UserName {
			get { return _userVO.name; }
		}

		/// <summary>
		/// Unlike most properties here, returns 0 before any user info is set.
		/// </summary>
		public int Level {
			get { return _userVO == null ? 0 : _userVO.lv; }
		}

		public long Exp {
			get { return _userVO.exp; }
		}

		public double MaxExp {
			get{ return Singleton<StaticHttpData>.Instance.GetRoleExp (_userVO.lv); }
		}

		public int Career {
			get { return _userVO.career; }
		}

		public int HP {
			get { return _userVO.hp; }
		}

		public int Attack {
			get { return _userVO.attack; }
		}

		public int Armor {
			get { return _userVO.armor; }
		}

		public long Gold {
			get { return _userVO.gold; }
		}

		public int Diamond {
			get { return _userVO.diamond; }
		}

		public int Viplv {
			get { return _userVO.viplv;}
		}

		public int MilitaryPower {
			// Adds 10 per unit of the equips' reforgeNum to the user's stat-based power, e.g. a
			// base of 5000 and a reforgeNum of 3 give 5030.
			get { return _userVO.MilitaryPower + _userEquips.reforgeNum * 10; }
		}

		public int[] Skills {
			get { return _userVO.skills; }
		}

		public int Likewise {
			get { return _userVO.likewise; }
		}

		public int Eternal {
			get { return _userVO.eternal; }
		}

		public int Mount {
			get { return _userVO.mount; }
		}

		public int Smelting {
			get { return _userVO.smelting; }
		}

		public int SkillPoint {
			// Truncates the stored double toward zero, e.g. 4.9 points read as 4.
			get { return (int)_userVO.spoints; }
		}

		public int SkillPoint_ct {
			get { return _userVO.spoints_ct; }
		}

		public int SocietyId {
			get{ return _userVO.sociatyId;}
		}

		public bool canSign {
			// True only while the server's sign flag is 0.
			get{ return _userVO.sign == 0;}
		}

		public int Sex {
			get{ return _userVO.sex;}
		}

		public int contribution {
			get{ return _userVO.contribution;}
		}

		public int allContribute {
			get {return _userVO.totalContribution;}
		}

		public string SocietyName {
			get{ return _userVO.sociatyName;}
		}

		public int Credit {
			get{ return _userVO.credit;}
		}

		public int TeamId {
			get{ return _userVO.teamId; }
		}

		public int MailNum {
			get { return _userVO.mailNum; }
			set { _userVO.mailNum = value; }
		}

		public int CurrentStage {
			get { return _userVO.currStage; }
		}

		public int NewHand {
			get { return _userVO.newHand; }
		}

		public int VipPoint {
			get { return _userVO.vipPoint; }
		}

		public int JoinDays {
			get {
				// The timestamp difference is taken as seconds, and whole days are counted from 1,
				// e.g. 90000 seconds is 1 whole day, giving 2.
				return new TimeSpan (0, 0, 0, TimeManager.NowServer - _userVO.joinTime).Days + 1;
			}
		}

		public int ContinueDays {
			get {
				return _userVO.continueDays; }
		}

		public int CurrentTitle {
			get { return _userVO.currTitle; }
		}

		public AttrUserInfoVO AttrUserInfoVO {
			get{ 
				// Builds a new wrapper on each call; it holds the same user and equips objects,
				// not copies.
				return new AttrUserInfoVO (){ user = _userVO, equip = _userEquips };
			}
		}

		public bool HasUserInfo {
			get { return _userVO != null; }
		}

		/// <summary>
		/// Also makes HasUserInfo false and makes Level return 0.
		/// </summary>
		public void Clear ()
		{
			_userVO = null;
			SetEquips (null);
		}

	}

	/// <summary>
	/// Progress values for three artifact kinds plus their temporary counterparts, filled from the
	/// response's advance entry.
	/// </summary>
	class ArtifactValues
	{
		public int eternalsch; //永恒圣痕进度

		public int likewisesch; //比翼圣痕进度

		public int mountsch; //坐骑圣痕进度

		public int tmpeternalsch; //临时永恒圣痕进度

		public int tmplikewisesch; //临时比翼圣痕进度

		public int tmpmountsch; //临时坐骑圣痕进度

	}
}
