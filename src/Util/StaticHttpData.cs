/*
 * Holds the static config tables from one StaticData.getConf reply and answers lookups on them.
 * Load stores the reply as a JSON object keyed by table name; Table<T> turns one table into a
 * typed list with Newtonsoft.Json the first time it is asked for and caches it by name, and each
 * getter filters that list with LINQ. Load clears the cache so lists built from an earlier reply
 * are not reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Vip;
using Galletor.Hunter.Model.VO.Common;
using LitJson;
using Newtonsoft.Json;

namespace Galletor.Hunter.Util
{
	/// <summary>
	/// Static config tables, loaded once from StaticData.getConf. Each table is a JSON array of rows named by its VO's fields.
	/// Getters return null (or empty) for a missing row, and before Load has finished.
	/// </summary>
	public class StaticHttpData : Singleton<StaticHttpData>
	{
		/// <summary>
		/// The raw reply; null until a Load succeeds, which makes every table read as empty.
		/// </summary>
		private JsonData _tables;

		/// <summary>
		/// Typed lists by table name; GetAllSkills and GetAllWorldBoss return the cached list
		/// instance itself.
		/// </summary>
		private readonly Dictionary<string, object> _cache = new Dictionary<string, object> ();

		private readonly Random _random = new Random ();

		public bool IsLoaded { get; private set; }

		/// <summary> Requests every table, then calls onLoaded. A failed request is logged and onLoaded is not called. </summary>
		public void Load (Action onLoaded)
		{
			HTTP.JsonAct (UrlConfig.STATICDATA_CONFIG, null, ret => {
				if (ret.IsError || ret.data == null) {
					MLogger.Log ("StaticData.getConf failed: " + ret.msg);
					return;
				}
				_tables = ret.data;
				// Cached lists came from the previous reply, so they are dropped before lookups
				// parse the new one.
				_cache.Clear ();
				IsLoaded = true;
				if (onLoaded != null)
					onLoaded ();
			});
		}

		private List<T> Table<T> (string name)
		{
			object rows;
			if (_cache.TryGetValue (name, out rows))
				return (List<T>)rows;
			var list = new List<T> ();
			// Before a successful Load an empty list is returned without caching it, so the table
			// is still parsed once data arrives.
			if (_tables == null)
				return list;
			// A missing or null table yields an empty list, which is cached like a parsed one; a
			// null result from deserializing also falls back to it.
			if (_tables.IsObject && _tables.ContainsKey (name) && _tables [name] != null)
				list = JsonConvert.DeserializeObject<List<T>> (_tables [name].ToJson ()) ?? list;
			_cache [name] = list;
			return list;
		}

		public ItemVO GetItem (int itemId)
		{
			// Single-row getters return the first row whose key matches, so with duplicate keys
			// the earlier row wins, and null when none matches.
			return Table<ItemVO> ("item").FirstOrDefault (v => v.itemId == itemId);
		}

		public EquipVO GetEquip (int itemId)
		{
			return Table<EquipVO> ("equip").FirstOrDefault (v => v.item_id == itemId);
		}

		public AdvanceVO GetAdvance (int equipItemId)
		{
			return Table<AdvanceVO> ("advance").FirstOrDefault (v => v.equip_id == equipItemId);
		}

		public BagVO GetBag (int index)
		{
			return Table<BagVO> ("bag").FirstOrDefault (v => v.Id == index);
		}

		/// <summary> Diamonds to open the cells after curSlot up to and including targetCell (BagVO.id is the cell number). </summary>
		public int GetAllBagsPrice (int curSlot, int targetCell)
		{
			// With curSlot 10 and targetCell 12 the rows with Id 11 and 12 are summed; diamond is
			// a string parsed per row, and an empty range sums to 0.
			return Table<BagVO> ("bag").Where (v => v.Id > curSlot && v.Id <= targetCell).Sum (v => int.Parse (v.diamond));
		}

		public UnlockSystemVO GetUnlockSystem (ModuleEnum module)
		{
			// The module's enum value is the row id.
			return Table<UnlockSystemVO> ("unlock_system").FirstOrDefault (v => v.id == (int)module);
		}

		public ArtifactVO GetArtifact (int id)
		{
			return Table<ArtifactVO> ("artifact").FirstOrDefault (v => v.sid == id);
		}

		public ArtifactRewardVO GetArtifactRewardBySid (int sid)
		{
			return Table<ArtifactRewardVO> ("artifact_reward").FirstOrDefault (v => v.sid == sid);
		}

		public GodHeadStar GetGodHeadStarById (int id)
		{
			return Table<GodHeadStar> ("godhead_star").FirstOrDefault (v => v.id == id);
		}

		public GodHeadUP GetGodHeadLvById (int id)
		{
			return Table<GodHeadUP> ("godhead_up").FirstOrDefault (v => v.id == id);
		}

		public SkillVO GetSkill (int id)
		{
			return Table<SkillVO> ("skill").FirstOrDefault (v => v.id == id);
		}

		public List<SkillVO> GetAllSkills ()
		{
			return Table<SkillVO> ("skill");
		}

		public TitleVo getTitleById (int id)
		{
			return Table<TitleVo> ("title").FirstOrDefault (v => v.id == id);
		}

		/// <summary> Experience needed at level lv; 0 when the level has no row. </summary>
		public double GetRoleExp (int lv)
		{
			var row = Table<RoleExpVO> ("role_exp").FirstOrDefault (v => v.lv == lv);
			return row == null ? 0 : row.exp;
		}

		public NpcVO GetNpc (int npcId)
		{
			return Table<NpcVO> ("npc").FirstOrDefault (v => v.npc_id == npcId);
		}

		public EndlessConfig GetEndless (int id)
		{
			return Table<EndlessConfig> ("endless").FirstOrDefault (v => v.id == id);
		}

		public TowerConfig GetTower (int id)
		{
			return Table<TowerConfig> ("tower").FirstOrDefault (v => v.id == id);
		}

		public WorldBossVO GetWorldBoss (int id)
		{
			return Table<WorldBossVO> ("world_boss").FirstOrDefault (v => v.id == id);
		}

		public List<WorldBossVO> GetAllWorldBoss ()
		{
			return Table<WorldBossVO> ("world_boss");
		}

		public QuestionConfig GetQuestion (int sid)
		{
			return Table<QuestionConfig> ("question").FirstOrDefault (v => v.sid == sid);
		}

		public SenceCopyConfig GetSenceCopy (int sid)
		{
			return Table<SenceCopyConfig> ("sence_copy").FirstOrDefault (v => v.sid == sid);
		}

		public ExcShopVO GetExcShopBySid (int sid)
		{
			return Table<ExcShopVO> ("exc_shop").FirstOrDefault (v => v.id == sid);
		}

		public RechargeActivityVO GetRechargeBySid (int sid)
		{
			return Table<RechargeActivityVO> ("recharge_activity").FirstOrDefault (v => v.sid == sid);
		}

		public List<RechargeActivityVO> GetRechargeByType (int type)
		{
			// Every matching row in table order; an empty list when none match.
			return Table<RechargeActivityVO> ("recharge_activity").Where (v => v.type == type).ToList ();
		}

		public LoginAwardVO GetMonthLoginAward (int date)
		{
			return Table<LoginAwardVO> ("month_login_award").FirstOrDefault (v => v.date == date);
		}

		public LoginAwardVO GetSevenLoginAward (int date)
		{
			return Table<LoginAwardVO> ("seven_login_award").FirstOrDefault (v => v.date == date);
		}

		public RankActiveVO GetRankActiveByType (int type)
		{
			return Table<RankActiveVO> ("rank_active").FirstOrDefault (v => v.type == type);
		}

		public VipSenceVO GetVipSenceBySid (int sid)
		{
			return Table<VipSenceVO> ("vip_sence").FirstOrDefault (v => v.sid == sid);
		}

		/// <summary> The VIP levels' rows, lowest level first. </summary>
		public List<VIPVo> GetVipList ()
		{
			return Table<VIPVo> ("vip").OrderBy (v => v.vip).ToList ();
		}

		/// <summary> A random notice text of the given type, or "" when none is loaded. </summary>
		public string GetRandomNoticeByType (int type)
		{
			var notices = Table<NoticeVO> ("notice").Where (v => v.type == type).ToList ();
			// Random.Next(n) picks an index from 0 to n-1, each notice equally likely.
			return notices.Count == 0 ? string.Empty : notices [_random.Next (notices.Count)].desc;
		}
	}
}
