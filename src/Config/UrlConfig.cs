/*
 * Holds the action strings that name server requests, one per action, grouped under Chinese
 * feature headings. Each value has the form ?act=Module.method, so the module and the method are
 * fixed text with no placeholders. Most members are const, which the compiler copies into calling
 * code. Seven are static fields that are read at runtime and can be reassigned. The class computes
 * nothing and keeps no per-instance data.
 */
namespace Galletor.Hunter.Config
{
	/// <summary>
	/// Only constants and static fields live here and there is no instance state, so members are
	/// read through the type name. The class is not marked static, so new UrlConfig() still
	/// compiles but gives nothing useful.
	/// </summary>
	public class UrlConfig
	{
		/// <summary>
		/// The module before the dot does not always match the constant's prefix. CDKEY,
		/// SKILL_BUYPOINT, RECHARGE_GROWTH, ITEM_SMELT and MALL_DIRECTBUY all target other modules,
		/// so search by the string value when tracing a server action.
		/// </summary>
		public const string LOGIN_PWD = "?act=Index.login";
		public const string INDEX_MAIN = "?act=Index.main";
		public const string SHOW_NOTICE = "?act=Index.showNotice";
		public const string CREATE_USER = "?act=User.main";//user
		/// <summary>
		/// Declared static rather than const, so code reads the current field value at runtime, and
		/// any assignment elsewhere changes the action for every later reader. A const would
		/// instead be copied into callers when they compile.
		/// </summary>
		public static string PACKAGE_GET = "?act=Bag.getBag";//bag
		public const string USER_HEARTBEAT = "?act=User.heartbeat";
		public const string INDEX_LOGOUT = "?act=Index.logout";
		public const string STATICDATA_CHANGED_DATA = "?act=StaticData.getChangedData";
		public const string STATICDATA_CONFIG = "?act=StaticData.getConf";
		public const string SKILL_MAIN = "?act=Skill.main";
		public const string SKILL_LEVELUP = "?act=Skill.levelUp";
		public const string SKILL_BRING = "?act=Skill.bring";
		public const string SKILL_GETSKILL = "?act=Skill.getSkills";				// 5.3 支持所有技能
		public const string SKILL_MOUNTSKILL = "?act=Skill.mountSkill";				// 5.3 支持所有技能
		public const string SKILL_UNLOADSKILL = "?act=Skill.unloadSkill";				// 5.3 支持所有技能
		/// <summary>
		/// Another mutable static like PACKAGE_GET. The same holds for the bag sell and expand
		/// actions, SHOW_USER_INFO, AdvanceInBag and ARTIFACT_DIAMOND.
		/// </summary>
		public static string USER_INITGAME = "?act=User.initGame";
		public const string EQUIP_GET = "?act=Equip.getEquip";
		public const string EQUIP_FITUP = "?act=Equip.fitup";
		public const string EQUIP_UNLOAD = "?act=Equip.unload";
		public const string PACKAGE_USEITEM = "?act=Bag.useItem";
		public static string PACKAGE_SELLITEM = "?act=Bag.sellItem";
		public static string PACKAGE_EXPAND = "?act=Bag.expand";
		public static string SHOW_USER_INFO = "?act=User.showUserInfo";
		public const string EQUIP_LEVELUP = "?act=Equip.levelUp";
		public const string EQUIP_ADVANCE = "?act=Equip.advance";
		public const string MALL_GETMALL = "?act=Mall.doGetMall";
		public const string MALL_REFRESH = "?act=Mall.doRefresh";
		public const string MALL_DIAMOND = "?act=Mall.diamondRefresh";
		public const string MALL_BUYITEM = "?act=Mall.doBuyItem";
		/// <summary>
		/// Despite the bag-related name, this targets the Artifact module's advance action. Its
		/// mixed-case name does not follow the upper-case pattern of its neighbours.
		/// </summary>
		public static string AdvanceInBag = "?act=Artifact.advance";
		public const string ARENA_MAIN = "?act=Arena.main";
		public const string ARENA_BATTLE = "?act=Arena.battle";
		public const string ARENA_BUYCD = "?act=Arena.buyCd";
		public const string ARENA_TOTALRANK = "?act=Arena.totalRank";
		public const string ARENA_OUTBREAK = "?act=Arena.outBreak";
		public const string ITEM_SMELT = "?act=Equip.smelting";
		/// <summary>
		/// Smelting is split across modules: ITEM_SMELT goes to Equip, while this
		/// automatic-smelting switch goes to the User module.
		/// </summary>
		public const string ITEM_AUTOSMELT = "?act=User.isOpenAutoSmelting";
		public const string MAIL_MAIN = "?act=Mail.main";
		public const string MAIL_DELETE = "?act=Mail.deleteMail";
		public const string MAIL_GET = "?act=Mail.getAward";
		//登录奖励
		public const string LOGIN_SHOWGIFT = "?act=User.showGift";
		/// <summary>
		/// Showing and claiming are separate actions. The same pattern repeats further down for
		/// month cards, super red bags, the growth fund and artifact returns.
		/// </summary>
		public const string LOGIN_GETGIFT = "?act=User.getGiftAward";
		//公会URL
		public const string SOCIATY_MAIN = "?act=Sociaty.main";
		/// <summary>
		/// This is the only name in the guild group that starts with SOCIETY. Its value still uses
		/// the Sociaty module like the rest, so prefix searches need both spellings.
		/// </summary>
		public const string SOCIETY_CREATE = "?act=Sociaty.create";
		public const string SOCIATY_GET = "?act=Sociaty.getSociaty";
		public const string SOCIATY_APPLY = "?act=Sociaty.apply";
		public const string SOCIATY_GETAPPLY = "?act=Sociaty.getApplyList";
		public const string SOCIATY_REFUSE = "?act=Sociaty.refuse";
		public const string SOCIATY_AGREE = "?act=Sociaty.agree";
		public const string SOCIATY_KICK = "?act=Sociaty.kick";
		public const string SOCIATY_QUIE = "?act=Sociaty.quit";
		public const string SOCIATY_NOTICE = "?act=Sociaty.updateNotice";
		public const string SOCIATY_SIGN = "?act=Sociaty.sign";
		public const string SOCIATY_RECRUIT = "?act=Sociaty.recruit";
		public const string SOCIATY_SEARCH = "?act=Sociaty.search";
		public const string SOCIATY_OFFICE = "?act=Sociaty.office";
		public const string SOCIATY_CONTRIBUTE = "?act=Sociaty.contribute";
		public const string SOCIATY_LVUP = "?act=Sociaty.level";
		public const string SOCIATY_UPDATEAPPLY="?act=Sociaty.updateNeedApply";
		//会长奖励
		public const string SOCIATY_SHOWFIGHT="?act=Sociaty.showFight";
		public const string SOCIATY_FIGHT = "?act=Sociaty.fight";
		// 世界BOSS
		public const string WORLDBOSS_MAIN = "?act=WorldBoss.main";
		public const string WORLDBOSS_FIGHT = "?act=WorldBoss.fight";
		public const string WORLDBOSS_INSPIRE = "?act=WorldBoss.inspire";
		// 勇者之塔
		public const string TOWER_MAIN = "?act=Tower.main";
		public const string TOWER_FIGHT = "?act=Tower.fight";
		// 无尽层主
		public const string ENDLESS_MAIN = "?act=UnlimitedBoss.main";
		public const string ENDLESS_FIGHT = "?act=UnlimitedBoss.fight";
		public const string ENDLESS_RESET = "?act=UnlimitedBoss.reset";
		/// <summary>
		/// Mop-up exists in three modules: UnlimitedBoss here, SenceCopy.mopup and Fight.mopup.
		/// Each constant names its module explicitly.
		/// </summary>
		public const string ENDLESS_MOPUP = "?act=UnlimitedBoss.mopup";
		//副本
		public const string SENCECOPY_MAIN = "?act=SenceCopy.main";
		public const string SENCECOPY_GETTEAMLIST = "?act=SenceCopy.getTeamList";
		public const string SENCECOPY_CREATE = "?act=SenceCopy.create";
		public const string SENCECOPY_JOIN = "?act=SenceCopy.join";
		public const string SENCECOPY_QUIT = "?act=SenceCopy.quit";
		public const string SENCECOPY_KICK = "?act=SenceCopy.kick";
		public const string SENCECOPY_FIGHT = "?act=SenceCopy.fight";
		/// <summary>
		/// teamCall is the method shared by this constant, ABATTOIR_TEAMCALL and TEAM_INVITE. Only
		/// the module prefix in the value tells them apart.
		/// </summary>
		public const string SENCECOPY_Invite = "?act=SenceCopy.teamCall";
		public const string SENCECOPY_MOPUP = "?act=SenceCopy.mopup";
		// 血池试练
		public const string QUESTIONS_MAIN = "?act=Questions.main";
		public const string QUESTIONS_GET = "?act=Questions.getCurrQuestion";
		public const string QUESTIONS_SIGNUP = "?act=Questions.signUp";
		public const string QUESTIONS_ANSWER = "?act=Questions.answer";
		// 血战沙城
		public const string ABATTOIR_MAIN = "?act=Abattoir.main";
		/// <summary>
		/// The Abattoir group and the GulidFight group share join, kick, quit, startMatch,
		/// cancelMatch, getTeamList and fightOver. Creation differs: create here against createTeam
		/// there.
		/// </summary>
		public const string ABATTOIR_CREATE = "?act=Abattoir.create";
		public const string ABATTOIR_JOIN = "?act=Abattoir.join";
		public const string ABATTOIR_KICK = "?act=Abattoir.kick";
		public const string ABATTOIR_QUIT = "?act=Abattoir.quit";
		public const string ABATTOIR_STARTMATCH = "?act=Abattoir.startMatch";
		public const string ABATTOIR_RANKLIST = "?act=Abattoir.getRankList";
		public const string ABATTOIR_TEAMCALL = "?act=Abattoir.teamCall";
		public const string ABATTOIR_CANCELMATCH = "?act=Abattoir.cancelMatch";
		public const string ABATTOIR_GETTEAMLIST = "?act=Abattoir.getTeamList";
		public const string ABATTOIR_FIGHTOVER = "?act=Abattoir.fightOver";
		public const string ABATTOIR_QUICKJOIN = "?act=Abattoir.quickJoin";
		//战斗奖励列表
		public const string FIGHT_QUICK = "?act=Fight.quickFight";
		public const string FIGHT_SHOWQUICK = "?act=Fight.showQuickFight";
		public const string FIGHT = "?act=Fight.fight";
		public const string FIGHT_REPLAY = "?act=Fight.replay";
		public const string FIGHT_OFFLINE = "?act=Fight.offLineFight";
		public const string FIGHT_OFFLINEAWARD = "?act=Fight.offLineAward";
		/// <summary>
		/// Though listed among the fight actions, code redemption belongs to the User module.
		/// </summary>
		public const string CDKEY = "?act=User.cdkey";

		/// <summary>
		/// These three boss actions go through the Fight module, separate from the WORLDBOSS_ and
		/// ENDLESS_ groups, which have modules of their own.
		/// </summary>
		public const string FIGHT_GETBOSS = "?act=Fight.getBoss";
		public const string FIGHT_FIGHTBOSS = "?act=Fight.fightBoss";
		public const string FIGHT_BOSSMOPUP = "?act=Fight.mopup";
		//组队
		public const string TEAM_SHOW = "?act=Team.showTeamInfo";
		public const string TEAM_CREATE = "?act=Team.createTeam";
		public const string TEAM_JOIN = "?act=Team.joinTeam";
		public const string TEAM_KICK = "?act=Team.kick";
		public const string TEAM_QUIT = "?act=Team.quit";
		public const string TEAM_INVITE = "?act=Team.teamCall";
		//新手引导
		public const string USER_NEWHAND = "?act=User.updateNewHand";
		public const string USER_SKIPNEWHAND = "?act=User.finishNewHand";
		//充值
		public const string RECHARGE_MAIN = "?act=Recharge.main";
		public const string RECHARGE_AWARD = "?act=Recharge.award";
		//商店
		public const string MALL_DIRECTBUY = "?act=ExcShop.directBuyItem";
		public const string USER_EXPADD = "?act=User.showExpAdd";
		//宝箱
		public const string CHEST_MAIN = "?act=Chest.main";
		public const string CHEST_GOLDDRAW = "?act=Chest.goldDraw";
		public const string CHEST_DIAMONDDRAWONE = "?act=Chest.diamondDrawOne";
		/// <summary>
		/// Single and ten-draw diamond draws are two distinct actions rather than one action with a
		/// count.
		/// </summary>
		public const string CHEST_DIAMONDDRAWTEN = "?act=Chest.diamondDrawTen";
		//比拼奖励
		public const string ARTIFACTREWARD_MAIN = "?act=ArtifactReward.main";
		public const string ARTIFACTREWARD_GET = "?act=ArtifactReward.getAward";
		//命运宝藏
		public const string DESTINYCHEST_MAIN = "?act=DestinyChest.main";
		public const string DESTINYCHEST_DRAW = "?act=DestinyChest.draw";
		public const string DESTINYCHEST_LOG = "?act=DestinyChest.getLogList";
		//穴位
		public const string ACUPOINT_MAIN = "?act=Acupoint.main";
		public const string ACUPOINT_CHARGE = "?act=Acupoint.charge";
		//宝石
		public const string EQUIP_INLAY = "?act=Equip.inlay";
		public const string EQUIP_GEMUNLOAD = "?act=Equip.gemUnload";
		//重生
		public const string EQUIP_REFORGE = "?act=Equip.reforge";
		//发送充值ID
		public const string USER_RECHARGE = "?act=User.recharge";
		public const string USER_HORN = "?act=User.horn";
		//元素商店
		public const string EXCSHOP_MAIN = "?act=ExcShop.main";
		public const string EXCSHOP_BUY = "?act=ExcShop.buy";
		//更新引导
		public const string USER_UPDATEGUIDE = "?act=User.updateGuide";
		//上传语音
		public const string USER_UPLOADVOICE = "?act=User.upload";
		//好友相关
		public const string USER_GETFRIEND = "?act=User.getFriends";
		public const string USER_APPLY = "?act=User.apply";
		public const string USER_REFUSE = "?act=User.refuse";
		public const string USER_AGREE = "?act=User.agree";
		public const string USER_DELFRIEND = "?act=User.delFriend";
		//称号
		public const string USER_GETTITLES = "?act=User.getTitles";
		public const string USER_CHANGETITLE = "?act=User.changeTitle";
		// 神将
		public const string GODHOOD_MAIN="?act=Godhood.main";
		public const string GODHOOD_DEBLOCK="?act=Godhood.deblocking";
		/// <summary>
		/// Star level-up and plain level-up (GODHOOD_LEVELUP) are separate Godhood actions.
		/// </summary>
		public const string GODHOOD_STARLVUP="?act=Godhood.starLevelup";
		public const string GODHOOD_ADVANCE="?act=Godhood.advance";
		public const string GODHOOD_FITUP="?act=Godhood.fitup";
		public const string GODDHOOD_UNLOAD="?act=Godhood.unload";
		public const string GODHOOD_LEVELUP="?act=Godhood.levelup";
		//献祭
		public const string EQUIP_GETSACRIFICE="?act=Equip.getSacrifice";
		public const string EQUIP_SACRIFICE="?act=Equip.sacrifice";

		// 5.3战火狼烟
		public const string USER_QUICKGIFT="?act=User.quickGift";
		public const string USER_GETFIRSTRECHARGE="?act=User.getFristRechargeGift";
		public const string USER_SHOWFIRSTRECHARGE="?act=User.showFristRechargeGift";
		public const string RECHARGE_SHOWLIST="?act=Recharge.showRechargeList";
		// 排行榜
		public const string RANKING_MAIN="?act=Ranking.main";
		public const string RANKING_WORSHIP = "?act=Ranking.worShipOpt";
		/// <summary>
		/// The red bag actions sit under the ranking heading but target the User module.
		/// </summary>
		public const string USER_SHOWREDBAG="?act=User.showRedBag";
		public const string USER_ROBREDBAG="?act=User.robRedBag";
		// 排行福利
		public const string RANKING_ACTIVI = "?act=Ranking.rankactivi";
		// 战令
		public const string VIP_SHOWSENCE="?act=Fight.showVipSence";
		public const string VIP_FIGHTSENCE="?act=Fight.fightVipSence";
		// 灵装合成
		public const string EQUIP_COMPOSE="?act=Equip.compose";
		public const string USER_BUYGOLD="?act=User.buyGold";
		/// <summary>
		/// Buying skill points goes through the User module despite the SKILL_ prefix, next to the
		/// gold purchase on the same module.
		/// </summary>
		public const string SKILL_BUYPOINT="?act=User.buySpoints";
		//搜索
		public const string USER_SEARCHBYNAME="?act=User.searchByName";
		//ios充值
		public const string USER_PAYIOS="?act=User.payIOS";

		//公会战
		public const string GULIDFIGHT_MAIN="?act=GulidFight.main";
		public const string GULIDFIGHT_RANK="?act=GulidFight.getGulidRank";
		public const string GULIDFIGHT_TEAMRANK="?act=GulidFight.getGulidTeamRank";
		public const string GULIDFIGHT_CREATEAM="?act=GulidFight.createTeam";
		public const string GULIDFIGHT_JOINTEAM="?act=GulidFight.join";
		public const string GULIDFIGHT_QUITEAM="?act=GulidFight.quit";
		public const string GULIDFIGHT_KICK="?act=GulidFight.kick";
		public const string GULIDFIGHT_STARTMATCH="?act=GulidFight.startMatch";
		public const string GULIDFIGHT_FIGHTOVER="?act=GulidFight.fightOver";
		public const string GULIDFIGHT_CANCEL="?act=GulidFight.cancelMatch";
		public const string GULIDFIGHT_GETTEAMLIST="?act=GulidFight.getTeamList";
		public const string GULIDFIGHT_GETMYTEAM="?act=GulidFight.getMyTeam";
		public const string GULIDFIGHT_GETTEAMDETAIL="?act=GulidFight.getTeamDetail";
		public const string GULIDFIGHT_AWARD="?act=GulidFight.award";

		//月卡
		public const string RECHARGE_MONTHCARD="?act=Recharge.showRechargeMonthAward";
		public const string RECHARGE_AWARDMONTHCARD="?act=Recharge.getRechargeMonthAward";
		//超级红包
		public const string ACTIVITY_REDBAG="?act=User.showRedbagActivity";
		public const string ACTIVITY_GETREDBAG="?act=User.getRedbagAward";
		//成长基金
		public const string RECHARGE_GROWTH="?act=User.getGrowth";
		public const string RECHARGE_GETGROWTH="?act=User.getGrowthAward";
		//神器回馈
		public const string ACTIVITY_ARTIFACTRETURN="?act=User.showArtifactLv";
		/// <summary>
		/// The artifact return actions also go to the User module despite the ACTIVITY_ prefix, as
		/// ACTIVITY_REDBAG above does.
		/// </summary>
		public const string ACTIVITY_GETARTIFACTRETURN="?act=User.getArtifactLvAward";

		/// <summary>
		/// A mutable static like AdvanceInBag, and the second action on the Artifact module. It
		/// sits outside any heading.
		/// </summary>
		public static string ARTIFACT_DIAMOND="?act=Artifact.diamondAdvance";

	}
}
