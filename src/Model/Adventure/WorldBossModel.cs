/*
 * Holds the world boss state fetched from the server and answers timing questions about the boss
 * schedule. RequestMain and RequestInspire replace WorldBossVO, whose setter raises
 * WorldBossDataChanged, while RequestFight only returns the combat log. The open-state checks
 * compare the server clock's time of day with each boss's start and end strings from static data.
 * RegionAlarm registers one alarm for each boss still due to start today, and that alarm prompts
 * the player to join.
 */
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Main;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.View.WorldBoss;

namespace Galletor.Hunter.Model.Adventure
{
    public class WorldBossVO
    {
        
        public int damage;//玩家当前伤害
        public int rank;//玩家当前排名
        public int inspire_succ_count;
        public int inspire_type;
        public int inspire_coin;
        public RankListItem[] list;
        public WorldBossVOVO worldBoss;
        public int nextBossId;

        /// <summary>
        /// Each successful inspire counts as 10 percent, so 3 successes give "30%".
        /// </summary>
        public string Inspire
        {
            get
            {
                return inspire_succ_count*10 + "%";
            }
        }

        public Galletor.Hunter.Model.VO.Common.WorldBossVO NextBoss
        {
            get { return StaticHttpData.Instance.GetWorldBoss(nextBossId); }
        }

        // 当前BOOS的结束时间
        private int _curBossEndTime = 0;

        /// <summary>
        /// Built once from today's date on the device clock plus the boss end time string, then
        /// cached, with 0 meaning not yet computed; worldBoss must be set before this is read.
        /// </summary>
        public int CurBossEndTime
        {
            get
            {
                if (_curBossEndTime == 0)
                {

                    string time = DateTime.Now.ToString("yyyy-MM-dd ") + worldBoss.WorldBoss.end_time;
                    DateTime dt = System.DateTime.Parse(time);
                    _curBossEndTime = TimeUtil.DateTimeToTimestamp(dt);

                }
                return _curBossEndTime;
            }
        }
    }

    public class RankListItem
    {
        public int rank;
        public int damage;
        public string name;
    }

    public class WorldBossVOVO
    {
        public int bossId;
        public int hp;
        public int npc_id;

        public Galletor.Hunter.Model.VO.Common.WorldBossVO WorldBoss
        {
            get { return StaticHttpData.Instance.GetWorldBoss(bossId); }
        }

        public NpcVO Npc
        {
            get { return StaticHttpData.Instance.GetNpc(npc_id); }
        }

    }

    public class WorldBossModel : Singleton<WorldBossModel>,IModel
    {

        public event Action WorldBossDataChanged;
        private WorldBossVO _worldBossVO;
        public bool continueBossFight = false;

        public WorldBossVO WorldBossVO
        {
            get
            {
                return _worldBossVO;
            }
            set { 
                _worldBossVO = value;
                if (WorldBossDataChanged != null)
                {
                    WorldBossDataChanged();
                }
            }
        }

        public void RequestMain(Action callback)
        {
            HTTP.JsonAct("?act=WorldBoss.main", null, response => 
            {
                WorldBossVO = response.data.GetType<WorldBossVO>();
                callback();
            });
        }

        public void RequestFight(Action<Combat.Data.CombatLog> callback)
        {
            HTTP.JsonAct("?act=WorldBoss.fight", null, ret =>
            {
                callback(ret.Data.GetType<CombatLog>());
            });
        }

        public void RequestInspire(Action<bool> callback)
        {
            HTTP.JsonAct("?act=WorldBoss.inspire", null, res =>
            {
                // Reads the old count first, so WorldBossVO must already be loaded; the callback
                // gets true when the count changed after the inspire request.
                int oldvalue = WorldBossVO.inspire_succ_count;
                WorldBossVO = res.Data.GetType<WorldBossVO>();
                callback(WorldBossVO.inspire_succ_count!=oldvalue);
            });
        }

        /// <summary>
        /// 世界BOSS是否在开启时间
        /// </summary>
        public bool IsBossOpen
        {
            get
            {

                if (this.WorldBossVO == null)
                    return false;
                VO.Common.WorldBossVO vo = StaticHttpData.Instance.GetWorldBoss(this.WorldBossVO.worldBoss.bossId);
                string end_time = vo.end_time;
                string start_time = vo.start_time;
                DateTime d = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                // The zero-padded HH:mm:ss form lets string comparison order times correctly, as
                // long as the config times use the same form. Example: 12:30:00 lies between
                // 12:00:00 and 13:00:00, while exactly 12:00:00 or 13:00:00 counts as closed,
                // because only the strict results 1 and -1 pass.
                string str_today = string.Format("{0:D2}", d.Hour) + ":" + string.Format("{0:D2}", d.Minute) + ":" + string.Format("{0:D2}", d.Second);

                int start_timeint = str_today.CompareTo(start_time);
                int end_timeint = str_today.CompareTo(end_time);

                return start_timeint == 1 && end_timeint == -1;
            }
        }

        /// <summary>
        /// 下次世界BOSS是否在开启时间
        /// </summary>
        public bool IsBossOpenTime
        {
            get
            {

                // Same check as IsBossOpen, but against every configured boss: true if any window
                // contains the current time, and WorldBossVO is not needed.
                DateTime d = TimeUtil.TimestampDateTime(TimeManager.NowServer);
                string str_today = string.Format("{0:D2}", d.Hour) + ":" + string.Format("{0:D2}", d.Minute) + ":" + string.Format("{0:D2}", d.Second);

                var vos = StaticHttpData.Instance.GetAllWorldBoss();

                for (int i = 0; i < vos.Count; i++)
                {

                    string end_time = vos[i].end_time;
                    string start_time = vos[i].start_time;

                    if (str_today.CompareTo(start_time) == 1 && str_today.CompareTo(end_time) == -1)
                        return true;
                }

                return false;
            }
        }

        public bool IsKilled
        {
            get
            {

                if (this.WorldBossVO == null)
                    return false;

                // Killed means the current boss's hp from the last response is zero or below.
                return this.WorldBossVO.worldBoss.hp <= 0;
            }

        }

        /// <summary>
        /// 世界BOSS开启提示
        /// </summary>
        public void RegionAlarm()
        {


            // No alarms are set for players below the unlock level.
            if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                return;

            var vos = StaticHttpData.Instance.GetAllWorldBoss();

            for (int i = 0; i < vos.Count; i++)
            {

                string end_time = vos[i].end_time;
                string start_time = vos[i].start_time;

                // The start moment is today's date on the device clock plus the configured start
                // time.
                string start_str = DateTime.Now.ToString("yyyy-MM-dd ") + start_time;
                DateTime start_dtime = System.DateTime.Parse(start_str);
                int start_stamp = TimeUtil.DateTimeToTimestamp(start_dtime);

                string end_str = DateTime.Now.ToString("yyyy-MM-dd ") + end_time;
                DateTime end_dtime = System.DateTime.Parse(end_str);
                int end_stamp = TimeUtil.DateTimeToTimestamp(end_dtime);

                //一个世界BOSS活动开启时间已过的跳过开启提示
                if (start_stamp >= TimeManager.NowServer)
                {
                    // Only bosses starting now or later today get an alarm, which fires at the
                    // start time converted to milliseconds.
                    Alarm alarm = new Alarm(start_stamp*1000L, () =>
                    {

                        // Rechecked when the alarm fires, since level and boss state may have
                        // changed by then; there is no prompt if the boss is already dead.
                        if (UserModel.Instance.Level < StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss).unlock_lv)
                            return;

                        if (this.IsKilled)
                            return;

                        DialogSystem.Instance.ShowAffirmDialog("世界BOSS开启啦！\n快去前往参加获得大量经验及金币", "世界BOSS开启", () =>
                        {
                            AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                        });
                    });
                    TimeManager.Instance.RegisterAlarm(alarm);
                }
            }
        }
    }


}
