/*
 * Builds a combat unit from parts added in Awake: model, mount, animation, properties, buffs,
 * skills, equipment, effects and movement, each a component on its GameObject. Initialize copies a
 * UnitInfo into the properties. When the model id is unchanged, it only refreshes the weapon, wing
 * and gold effect. Otherwise it loads the new model and mount and creates an HP bar on the combat
 * HUD. That bar is moved by RefreshHPBarPos and released in OnDestroy.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Debuggers;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Movements;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.Protocol.Unit;

using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.VO.Common;




namespace Galletor.Hunter.Combat.Entities {
	public class Unit : Entity {
		public UnitStateBar HPbar;

		public UnitAnimation Animation { get; private set; }
		public UnitBuffCollection Buffs { get; private set; }
		public UnitEffect Effect { get; private set; }
		public UnitEquipmentCollection Equipments { get; private set; }
		public UnitModel Model { get; private set; }
		public MountModel Mount { get; private set; }
		public UnitMovement Movement { get; private set; }
		public UnitPropertyCollection Properties { get; private set; }
		public UnitSkillCollection Skills { get; private set; }

		public void Initialize(UnitInfo unitInfo , bool sync = false ) {
			Properties.Id = unitInfo.pid;
			Properties.Name = unitInfo.name;
			Properties.Camp = unitInfo.camp;
			Properties.Hp = unitInfo.hp;
			Properties.MaxHp = unitInfo.mhp;
			Properties.Mp = unitInfo.mp;
			Properties.MaxMp = unitInfo.mp;
			Properties.Level = unitInfo.lv;
			Properties.VipLevel = unitInfo.viplv;
			// Players whose type starts with "man" get Man and other players Woman. Non-players
			// always get Man.
			Properties.Sex = unitInfo.IsPlayer ? (unitInfo.type.StartsWith("man") ? Sex.Man : Sex.Woman) : Sex.Man;
			Properties.Icon = unitInfo.icon;
			Properties.LegionName = unitInfo.sociatyName;
			Properties.type2 = unitInfo.type2;
			Properties.title = unitInfo.title;
			Properties.mount = unitInfo.mount;
			//死亡回复颜色
			FadeAlphaOnDead fadeOnDead = GameObject.GetComponent<FadeAlphaOnDead>();
			if(fadeOnDead != null)
                if (Properties.IsPlayer || Properties.IsGodHead)
                    fadeOnDead.Init();
			// The model id is the unit type; ResId stays null until a model has been loaded.
			var newModelId = unitInfo.type;
			if (Model.ResId == newModelId) {
				// Compared with the stored values before they are overwritten below, so the weapon
				// is rebuilt only when likewise changes and the wing only when eternal changes.
				if (Properties.likewise != unitInfo.likewise) {
					var artifactInfo = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.likewise);
					// A weapon id of 0 gives quality 0 without a lookup.
					var weaponQuality = unitInfo.weaponId == 0 ? 0 : Singleton<StaticHttpData>.Instance.GetItem(unitInfo.weaponId).quality;
					Equipments.InitializeWeapon(new EquipmentInfo(artifactInfo, weaponQuality), this);
				}
				if (Properties.eternal != unitInfo.eternal) {
					var artifactInfo = Singleton<StaticHttpData>.Instance.GetArtifact(unitInfo.eternal);
					Equipments.InitializeWing(artifactInfo, this);
				}
				Properties.likewise = unitInfo.likewise;
				Properties.eternal = unitInfo.eternal;

				if (Properties.IsPlayer) {
					// type2 0 removes the gold effect and type2 1 adds it if it is missing; other
					// values leave it as it is.
					if (Properties.type2 == 0 && transform.FindChild ("GoldEffect") != null) {
						Destroy (transform.FindChild ("GoldEffect").gameObject);
					}
					else if(Properties.type2 == 1 && transform.FindChild ("GoldEffect") == null){
							GameObject goldEffect = DisplayUtils.CreateUiToParent ("VFX/u_rf", transform);
							goldEffect.name = "GoldEffect";
							goldEffect.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
							goldEffect.transform.localPosition = new Vector3 (0f, 3.1f, 0);
						DisplayUtils.SetGameObjectLayer (goldEffect, 0);
					}
				}

			} else {
				// With a new model, likewise and eternal are stored but not equipped here.
				Properties.likewise = unitInfo.likewise;
				Properties.eternal = unitInfo.eternal;
				// type2 1 and 2 pick a tint, and any other value stays black. Tint and god-head
				// half alpha apply only to async loads.
				Color color = Color.black;
				if (Properties.type2 == 1)
					color = new Color (1f, 0.65f, 0.44f);
				else if (Properties.type2 == 2)
					color = new Color (0.75f, 0.3f, 1f);
				if (sync)
					Model.LoadSync (newModelId);
				else
					StartCoroutine (Model.Load (newModelId, Properties.IsGodHead, color));
				
				// A mount of 0 means no mount is loaded.
				if (unitInfo.mount != 0) {
					StartCoroutine (Mount.Load (unitInfo.mount));
				} 
				// Without the combat HUD canvas, no HP bar is made.
				if (GameObject.Find ("Canvas - CombatHud") == null) {
					return;
				}

				// Ordinary units get one bar each, named by unit id; sync loads get no bar.
				if (HPbar == null && Properties.type2 != 3 && sync == false) {
					//一般战斗中出现的角色
					CombatHud hud = GameObject.Find ("Canvas - CombatHud").GetComponent<CombatHud> ();
					HPbar = hud.ShowUnitBar (this).GetComponent<UnitStateBar> ();
					HPbar.Unit = this;
					HPbar.gameObject.name = Properties.Id;
				} else if (Properties.type2 == 3 && sync == false) {
					//首领战中的角色
					CombatHud hud = GameObject.Find ("Canvas - CombatHud").GetComponent<CombatHud> ();
					HPbar = hud.ShowBossUnitBar ().GetComponent<UnitStateBar> ();
					HPbar.Unit = this;
				}
			}
		}

		public void RefreshHPBarPos(){
			// Boss bars are not moved, and the HUD canvas is looked up by name on each call.
			if (HPbar == null || Properties.type2 == 3) {
				return;
			}
			CombatHud hud = GameObject.Find ("Canvas - CombatHud").GetComponent<CombatHud> ();
			hud.MoveUnitBar (this);
		}

		protected void Awake() {
			// AddComponent runs each component's Awake at once, so UnitAnimation and UnitEffect
			// find this Unit right away.
			Model = GameObject.AddComponent<UnitModel>();
			Mount = GameObject.AddComponent<MountModel>();
			Animation = GameObject.AddComponent<UnitAnimation>();
			Properties = GameObject.AddComponent<UnitPropertyCollection>();
			Buffs = GameObject.AddComponent<UnitBuffCollection>();
			Skills = GameObject.AddComponent<UnitSkillCollection>();
			Equipments = GameObject.AddComponent<UnitEquipmentCollection>();
			Effect = GameObject.AddComponent<UnitEffect>();
			Movement = GameObject.AddComponent<UnitMovement>();
		}

		protected void Start() {
			// UnitAnimation queues this until the model has loaded.
			Animation.PlayStand();
		}

		protected void OnDestroy() {
			if (HPbar != null) {
				HPbar.destoryUnit ();
			}
		}
	}
}
