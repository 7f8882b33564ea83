/*
 * Holds a god-head's base stats and its equipped items, and derives a combat power value from
 * both. GodHeadVO pairs one GodHeadInfo with one GodHeadEquips, and its constructor creates both.
 * Power starts from the info's stat-weighted MilitaryPower and adds the equipment power of the
 * clothe, belt and weapon slots. GodHeadStar and GodHeadUP are plain records of star and level
 * rows.
 */
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.Model.Attribute
{
	public class GodHeadVO{
		public GodHeadInfo godHood;
		public GodHeadEquips equip;

		public GodHeadVO ()
		{
			godHood = new GodHeadInfo ();
			equip = new GodHeadEquips ();
		}

		/// <summary>
		/// Skill slots never add power; only the three equipment slots do. godHood is read without
		/// a check, so it must stay assigned.
		/// </summary>
		public int Power {
			get { 
				var power = godHood.MilitaryPower;
				if(equip != null){
					if(equip.clothe != null){
						power += equip.clothe.EquipmentVO.Power;
					}
					if(equip.belt != null){
						power += equip.belt.EquipmentVO.Power;
					}
					if(equip.weapon != null){
						power += equip.weapon.EquipmentVO.Power;
					}
				}
				return power;
			}
		}

		public class GodHeadEquips{
			public PackageInfoVO weapon;
			public PackageInfoVO clothe;
			public PackageInfoVO belt;
			public PackageInfoVO skill1;
			public PackageInfoVO skill2;
			public PackageInfoVO skill3;

			/// <summary>
			/// Sums the reforge counts of clothe, belt and weapon; an empty slot adds 0, and skill
			/// slots are ignored.
			/// </summary>
			public int reforgeNum {
				get {
					int num = 0;
					if (clothe != null) {
						num += clothe.reforge;
					}
					if (belt != null) {
						num += belt.reforge;
					}
					if (weapon != null) {
						num += weapon.reforge;
					}
					return num;
				}
			}

		}
	}

	public class GodHeadInfo
	{
		public int uid;
		
		/// <summary>
		/// 等级
		/// </summary>
		public int lv;
		
		/// <summary>
		/// 星级
		/// </summary>
		public int star;
		
		/// <summary>
		/// 当前经验
		/// </summary>
		public int exp;

		/// <summary>
		/// 0男，1女
		/// </summary>
		public int sex;
		
		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;

		public int deblockct;

		public int ttl;

		public int MilitaryPower
		{
			get{ 
				// A weighted sum that the cast truncates toward zero, e.g. hp 1000 and attack 10
				// give 300 + 150 = 450.
				float power = hp * 0.3f + mp * 1f + attack * 15 + armor * 15 + hit * 1 + dodge * 10 + crit * 2 + uncrit * 1;
				return (int)power;
			}
		}
	}


	public class GodHeadStar
	{
		public int id;
		
		public int lv;
		
		/// <summary>
		/// 星级
		/// </summary>
		public int star;

		public int star_exp;
		
		public int item_id;

		public int num;

		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;
	}



	public class GodHeadUP{
		public int id;

		public int lv;

		public int next_lv;

		/// <summary>
		/// 星级
		/// </summary>
		public int star;
		
		public int chance;

		public int item_id;
		
		public int num;
	}
}
