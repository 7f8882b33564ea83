using System;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// The player's Abattoir team (null = no team).
    /// </summary>
    public class AbattoirVO
    {
        public int teamId;
        public int leaderId;
        public AbattoirMemberVO[] memberList;
    }

    /// <summary>
    /// Abattoir (3-player team arena). Team requests mirror the SenceCopy ones; every reply that carries
    /// the team replaces AbattoirVO and raises ChangedEvent.
    /// </summary>
    public class AbattoirModel : Singleton<AbattoirModel>, IModel
    {
        private AbattoirVO _abattoirVO;
        private int _startTime;
        private int _endTime;

        public event Action ChangedEvent;

        public AbattoirVO AbattoirVO
        {
            get { return _abattoirVO; }
            private set
            {
                _abattoirVO = value;
                if (ChangedEvent != null)
                {
                    ChangedEvent();
                }
            }
        }

        public SenceCopyTeamVO[] AbattoirTeams { get; private set; }

        /// <summary>Reward items, each "id_num[_level]".</summary>
        public string[] AwardItem { get; private set; }

        public int currentScore { get; private set; }

        /// <summary>Open while server time is inside the window from initGame.</summary>
        public bool IsOpen
        {
            get { return TimeManager.NowServer >= _startTime && TimeManager.NowServer < _endTime; }
        }

        /// <summary>At the start of a game: the window; a team of an earlier login is forgotten.</summary>
        public void InitAbattoir(int startTime, int endTime)
        {
            _abattoirVO = null;
            _startTime = startTime;
            _endTime = endTime;
        }

        /// <summary>0 without a team.</summary>
        public int GetLeaderId()
        {
            return AbattoirVO == null ? 0 : AbattoirVO.leaderId;
        }

        /// <summary>
        /// The player's own row: the team entry when in a team, otherwise built from the user data.
        /// </summary>
        public AbattoirMemberVO GetCurrentUserInfo()
        {
            UserModel user = Singleton<UserModel>.Instance;
            if (AbattoirVO != null && AbattoirVO.memberList != null)
            {
                AbattoirMemberVO me = AbattoirVO.memberList.FirstOrDefault(m => m.uid.ToString() == user.Uid);
                if (me != null)
                {
                    return me;
                }
            }
            return new AbattoirMemberVO
            {
                uid = int.Parse(user.Uid),
                name = user.UserName,
                lv = user.Level,
                viplv = user.Viplv,
                score = currentScore,
                fightVal = user.MilitaryPower,
            };
        }

        public void RequestTeamList(Action callback)
        {
            HTTP.JsonAct("?act=Abattoir.getTeamList", null, response =>
            {
                AbattoirTeams = response.data["teamList"].GetType<SenceCopyTeamVO[]>();
                currentScore = (int)response.data["currentScore"];
                AwardItem = response.data["awardItem"].GetType<string[]>();
                callback();
            });
        }

        public void CreateTeam(int power, string pswd)
        {
            var form = new WWWForm();
            form.AddField("fightVal", power);
            form.AddField("passwd", pswd);
            HTTP.JsonAct("?act=Abattoir.create", form, SetTeam, false, true);
        }

        public void AddTeam(int teamId, string pswd)
        {
            var form = new WWWForm();
            form.AddField("teamId", teamId);
            form.AddField("passwd", pswd);
            HTTP.JsonAct("?act=Abattoir.join", form, SetTeam, false, true);
        }

        public void FastAddTeam()
        {
            HTTP.JsonAct("?act=Abattoir.quickJoin", null, SetTeam, false, true);
        }

        /// <summary>A refused create, join or kick shows the server's message and keeps the team as it was.</summary>
        private void SetTeam(GameResponse response)
        {
            if (!response.IsError)
                AbattoirVO = response.data.GetType<AbattoirVO>();
        }

        public void ExitTeam()
        {
            HTTP.JsonAct("?act=Abattoir.quit", null, response =>
            {
                AbattoirVO = null;
            });
        }

        public void KickTeam(int uid)
        {
            var form = new WWWForm();
            form.AddField("uid", uid);
            HTTP.JsonAct("?act=Abattoir.kick", form, SetTeam, false, true);
        }

        /// <summary>type 0 = society members, 1 = friends.</summary>
        public void SocietyTeamCall(int type)
        {
            var form = new WWWForm();
            form.AddField("type", type);
            HTTP.JsonAct("?act=Abattoir.teamCall", form, response => { }, false, true);
        }

        public void StartMatch()
        {
            HTTP.JsonAct("?act=Abattoir.startMatch", null, response => { });
        }

        public void CancelMatch()
        {
            HTTP.JsonAct("?act=Abattoir.cancelMatch", null, response => { });
        }

        private AbattoirMatchDialog _matchDialog;

        /// <summary>Push: the team is looking for an opponent.</summary>
        public void Matching()
        {
            _matchDialog = open<AbattoirMatchDialog>();
            _matchDialog.Init(AbattoirMatchDialog.MathDlgType.Abattoir);
        }

        /// <summary>Push: an opponent was found; the line-up shows, then the result from Abattoir.fightOver.</summary>
        public void Matched(UnitInfo[] units)
        {
            if (_matchDialog != null && !_matchDialog.IsDisposed)
            {
                _matchDialog.close();
            }
            _matchDialog = null;
            open<AbattoirBattleDlg>().Init(units, AbattoirMatchDialog.MathDlgType.Abattoir, () =>
            {
                HTTP.JsonAct("?act=Abattoir.fightOver", null, response =>
                {
                    var data = response.data;
                    currentScore = (int)data["point"];
                    open<AbattoirEndDialog>().Init((bool)data["isWin"], (int)data["rank"], (int)data["rankChange"], (int)data["point"], (int)data["pointChange"], () => { });
                });
            });
        }

        /// <summary>Push: a member joined, quit or was kicked; the team as it is now (null: the player was kicked).</summary>
        public void TeamChanged(LitJson.JsonData team)
        {
            AbattoirVO = team.GetType<AbattoirVO>();
        }

        /// <summary>Push: a team leader invites the player.</summary>
        public void Invited(int teamId, string content)
        {
            open<AbattoirInviteDialog>().Init(teamId, content);
        }

        private static T open<T>() where T : DialogBase
        {
            T dialog = MonoView.Create<T>().View;
            DialogSystem.Instance.Show(dialog);
            return dialog;
        }
    }
}
