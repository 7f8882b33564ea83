/*
 * Client-side state and server calls for the team dungeon mode: browsing, creating, joining and
 * leaving teams, starting a fight, sweeping, and replaying the fights the server reports. Fight
 * ids pushed through NewFight are queued and played one at a time. ShowFight fetches each replay
 * only when no combat is on screen and no earlier replay is still loading, then hands the log to
 * CombatUIController together with the continue flag and the callback set through SetCallback.
 * SetFightQueue loads the ordered NPC list that SetSenceCopyInfo turns into a progress panel,
 * advancing one NPC per call. Creating or joining a team arms isfirstTime, so the first fight
 * afterwards draws that panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Main;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    public class SenceCopyModel : Singleton<SenceCopyModel>, IModel
    {
        /// <summary>
        /// A queued fight id plus the continue flag that is passed to the combat view along with
        /// its replay.
        /// </summary>
        public class FightIdEntity
        {
            public string FightId;
            public bool IsContinue;

            public FightIdEntity(string fightId, bool isContinue)
            {
                FightId = fightId;
                IsContinue = isContinue;
            }
        }

        /// <summary>
        /// Index of the NPC treated as current in the progress panel; SetFightQueue resets it and
        /// each SetSenceCopyInfo call advances it.
        /// </summary>
        private int _currentNpc;
        private bool _isContinue;
        /// <summary>
        /// True from the moment a replay request is sent until its response arrives.
        /// </summary>
        private bool _replayPending;
        private readonly Queue<FightIdEntity> _fightQueue = new Queue<FightIdEntity>();
        private readonly List<NpcVO> _FightNpcs = new List<NpcVO>(); 

        public event Action<bool> MemberChanged;
        public event Action<string> NewFightEvent;

        /// <summary>
        /// Resets only the fight queue and the two flags; the NPC list, the progress index and
        /// isfirstTime keep their values.
        /// </summary>
        public void Clear()
        {
            _isContinue = false;
            _replayPending = false;
            _fightQueue.Clear();
        }

        /// <summary>
        /// Raises MemberChanged with the full flag and, only for the leader of a full team, offers
        /// a dialog that opens the dungeon screen.
        /// </summary>
        public void NewJoin(int num, bool isFull,bool isLeader)
        {
            if (MemberChanged != null)
            {
                MemberChanged(isFull);
            }

            if (isFull && isLeader)
            {
                DialogSystem.Instance.ShowAffirmDialog("副本空间成员已满，是否前去开始战斗？", "提示", () =>
                {
                    AdventureController.Instance.Show(ModuleEnum.SenceCopy);
                }, null, false);
            }
        }

        /// <summary>
        /// The fight is queued before ShowFight runs, so it can play at once if nothing else is
        /// running; otherwise it waits for a later ShowFight call.
        /// </summary>
        public void NewFight(string fightId, bool isContinue)
        {
            _fightQueue.Enqueue(new FightIdEntity(fightId, isContinue));
            ShowFight();

            if (isfirstTime)
            {
                SetSenceCopyInfo();
                isfirstTime = false;
            }
                
        }

        /// <summary>
        /// Returns false only when the queue is empty; it returns true even when a fight is waiting
        /// and nothing was started.
        /// </summary>
        public bool ShowFight(bool force = false)
        {
            if (_fightQueue.Count == 0)
                return false;

            var type = CombatUIController.Instance.CurCombatType;

            // A replay still being fetched counts as running, so a fight pushed meanwhile waits for it.
            if (type == CombatType.None && !_replayPending || force)
            {
                // The condition groups as (no combat and no pending replay) or force, so force
                // starts a replay even during combat or while another replay is loading.
                var form = new WWWForm();
                FightIdEntity vo = _fightQueue.Dequeue();
                _replayPending = true;

                // Kept in a field because the response handler reads it when it passes the log to
                // the combat view.
                _isContinue = vo.IsContinue;

                form.AddField("fid", vo.FightId);
                HTTP.JsonAct("?act=Fight.replay", form, ret =>
                {
                    // Cleared before the log is handed on, so after this only CurCombatType holds
                    // back the next ShowFight call.
                    _replayPending = false;
                    var combatLog = ret.Data["fightResult"].GetType<CombatLog>();
                    M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveSenceCopyBossData(combatLog, _isContinue, _callback));
                });
            }
            return true;
        }

        public void RequestMain(Action<SenceCopyVO> callback)
        {
            HTTP.JsonAct("?act=SenceCopy.main", null, response =>
            {
                callback(response.Data.GetType<SenceCopyVO>());
            });
        }

        public void RequestTeamList(int sid, Action<SenceCopyTeamVO[]> callback)
        {
            var form = new WWWForm();
            form.AddField("sid", sid);
            HTTP.JsonAct("?act=SenceCopy.getTeamList", form, response =>
            {
                callback(response.Data["teamList"].GetType<SenceCopyTeamVO[]>());
            }); 
        }

        public void RequestCreateTeam(int senceId, int fightVal, string passwd, Action<SenceCopyVO> callback)
        {
            var form = new WWWForm();
            form.AddField("senceId", senceId);
            form.AddField("fightVal", fightVal);
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=SenceCopy.create", form, response =>
            {
                var vo = response.Data.GetType<SenceCopyVO>();
                // The sid in the response is overwritten with the requested scene id.
                vo.sid = senceId;
                callback(vo);
                isfirstTime = true;
            });
        }

        public void RequestJoinTeam(int teamId, string passwd, Action<SenceMemberVO[]> callback)
        {
            var form = new WWWForm();
            form.AddField("teamId", teamId);
            form.AddField("passwd", passwd);
            HTTP.JsonAct("?act=SenceCopy.join", form, response =>
            {
                // Set before the error check, so a failed join also arms the first-fight panel
                // update; on error the callback is not called.
                isfirstTime = true;
                if (response.IsError) return;
                callback(response.Data["memberList"].GetType<SenceMemberVO[]>());
            }); 
        }

        public void RequestQuitTeam(int senceId, Action<SenceCopyTeamVO[]> callback)
        {
            var form = new WWWForm();
            // The form is sent empty. senceId is used only to reload that scene's team list after
            // the quit response, and callback receives that list.
            HTTP.JsonAct("?act=SenceCopy.quit", form, response => 
            {
                RequestTeamList(senceId,callback);
            });
        }

        private Action _callback;

        public void SetCallback(Action callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// Asks for confirmation through a combat dialog before sending the fight request; the
        /// response is not read here.
        /// </summary>
        public void RequestFight()
        {
            DialogSystem.Instance.CombatJumpDialog("副本空间挑战", () =>
            {
                HTTP.JsonAct("?act=SenceCopy.fight", null, ret =>
                {
                }, true, false);
            });

            
        }

        /// <summary>
        /// Takes NPC ids separated by ';' and skips empty pieces such as a trailing separator, so
        /// "101;102;" gives two NPCs. It also empties the pending fight queue and resets progress
        /// to the first NPC.
        /// </summary>
        public void SetFightQueue(string monsters)
        {
            var idStrs = monsters.Split(';');

            _fightQueue.Clear();
            _FightNpcs.Clear();

            for (int i = 0; i < idStrs.Length; i++)
            {
                if(String.IsNullOrEmpty(idStrs[i]))
                    continue;

                var npc = StaticHttpData.Instance.GetNpc(int.Parse(idStrs[i]));
                _FightNpcs.Add(npc);
            }

            _currentNpc = 0;
        }

        public void SetSenceCopyInfo()
        {
            if (_FightNpcs == null)
                return;

            // NPCs before _currentNpc are shown as cleared, the one at _currentNpc as the current
            // target, and the rest as pending. Example: three NPCs A, B, C with _currentNpc 1 show
            // A cleared, B current and C pending, and _currentNpc then becomes 2.
            string info = string.Empty;

            for (int i = 0; i < _currentNpc; i++)
            {
                if (i >= _FightNpcs.Count)
                    break;
                info += string.Format("<color=#57F10B>{0}（1/1）</color>\n", _FightNpcs[i].name);
            }
            if (_currentNpc < _FightNpcs.Count)
                info += string.Format("<color=#E41401>{0}（0/1）</color>\n", _FightNpcs[_currentNpc].name);


            for (int i = _currentNpc + 1; i < _FightNpcs.Count; i++)
                info += string.Format("<color=#B8B8B8>{0}（0/1）</color>\n", _FightNpcs[i].name);

            // Advances after drawing, so each call marks one more NPC as cleared; once the index
            // passes the end of the list, every NPC shows as cleared.
            _currentNpc++;
            CombatUIController.Instance.SetInfoPanel("当前副本进度",info);
        }

        public void RequestInvite(Action callback)
        {
            HTTP.JsonAct("?act=SenceCopy.teamCall", null, ret => callback());
        }

        private bool isfirstTime;

        public void SenceMopUp(Action callback)
        {
            // The callback runs before the reward dialog, and package changes are applied only
            // when the response carries them.
            HTTP.JsonAct("?act=SenceCopy.mopup", null,ret =>
            {
                if (callback != null) callback();
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                    LanguageSystem.Instance.getText("EndlessView", "sweep"),
                    LanguageSystem.Instance.getText("common", "get item2"));
                if (ret.data["packageChange"]!=null)
                {
                    var packageChangeVo = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageChangeVo);
                }
            });
        }
    }

}
