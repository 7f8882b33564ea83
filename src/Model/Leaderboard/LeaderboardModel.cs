/*
 * Caches the arena challenge state and wraps its server requests. RequestChallengeList turns the
 * reply's relative cooldown into an absolute server time, clears the dirty flag and stores the
 * state through setChallengeVO, which raises ChallengeDataChanged. The outbreak and
 * cooldown-purchase replies update the user data and patch the cached state in place, so they
 * expect RequestChallengeList to have run first. A battle marks the cache dirty and refetches it.
 * ClearModel drops the cache and every listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// Arena (天榜) data: the cached challenge state and the requests of the Arena controller.
    /// </summary>
    public class LeaderboardModel : Singleton<LeaderboardModel>
    {
        public LeaderChallengeVO ChallengeVO { get; private set; }

        /// <summary>Set after a battle, so the next visit of the Challenge tab refetches.</summary>
        public bool IsChallengeDirty { get; set; }

        /// <summary>
        /// Raised only by setChallengeVO, so the in-place outBreak increment does not raise it.
        /// </summary>
        public event Action ChallengeDataChanged;

        public bool NeedClearCd
        {
            // A CdEndTime of 0 means no cooldown, since the server clock is always past it.
            get { return ChallengeVO != null && ChallengeVO.CdEndTime > TimeManager.NowServer; }
        }

        public void RequestChallengeList(Action callback)
        {
            HTTP.JsonAct(UrlConfig.ARENA_MAIN, null, ret =>
            {
                var vo = ret.data.GetType<LeaderChallengeVO>();
                // With cdtime 90 received at server time 1000, CdEndTime becomes 1090, and
                // NeedClearCd stays true until then.
                vo.CdEndTime = vo.cdtime > 0 ? TimeManager.NowServer + vo.cdtime : 0;
                IsChallengeDirty = false;
                setChallengeVO(vo);
                if (callback != null) callback();
            }, true);
        }

        public void RequestTotalList(Action<List<LeaderChallengeEnemyVO>> callback, int page)
        {
            WWWForm form = new WWWForm();
            form.AddField("page", page);
            HTTP.JsonAct(UrlConfig.ARENA_TOTALRANK, form, ret =>
            {
                // On an error the callback is never called, and HTTP shows the message by default.
                if (ret.IsError) return;
                callback(ret.data["list"].GetType<LeaderChallengeEnemyVO[]>().ToList());
            }, true);
        }

        /// <summary>flag is 1 when the outbreak succeeded, 0 when it failed.</summary>
        public void RequestOutbreak(Action<int> callback)
        {
            HTTP.JsonAct(UrlConfig.ARENA_OUTBREAK, null, ret =>
            {
                if (ret.IsError) return;
                UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                int flag = (int)ret.data["flag"];
                // The count is raised locally rather than refetched, and only when the outbreak
                // succeeded.
                if (flag != 0) ChallengeVO.outBreak++;
                callback(flag);
            }, true, true);
        }

        public void RequestArenaBuycd(Action callback)
        {
            HTTP.JsonAct(UrlConfig.ARENA_BUYCD, null, ret =>
            {
                if (ret.IsError) return;
                UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                // Zeroing the end time makes NeedClearCd false. Re-setting the same object raises
                // ChallengeDataChanged so listeners redraw.
                ChallengeVO.CdEndTime = 0;
                setChallengeVO(ChallengeVO);
                if (callback != null) callback();
            }, true, true);
        }

        public void RequestBattle(string rank)
        {
            WWWForm form = new WWWForm();
            form.AddField("rank", rank);
            HTTP.JsonAct(UrlConfig.ARENA_BATTLE, form, ret =>
            {
                if (ret.IsError) return;
                // The battle earned 声望 (credit).
                UserModel.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                // The battle moved ranks and used a try: the opponents are fetched again.
                IsChallengeDirty = true;
                // Passes no callback, so screens learn of the new state only through
                // ChallengeDataChanged.
                RequestChallengeList(null);
            }, true, true);
        }

        /// <summary>
        /// Forgets the cached arena state and its listeners (logout); LeaderboardController.Init adds them again.
        /// </summary>
        public void ClearModel()
        {
            ChallengeVO = null;
            IsChallengeDirty = false;
            // Assigning null removes all subscribers at once.
            ChallengeDataChanged = null;
        }

        private void setChallengeVO(LeaderChallengeVO vo)
        {
            ChallengeVO = vo;
            if (ChallengeDataChanged != null) ChallengeDataChanged();
        }
    }
}
