using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat;
using Galletor.Hunter.Combat.Cameras;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.View.Dialog;
using LitJson;

namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// Runs the combat screen: the idle auto-combat (Fight.fight, one log after another) and the special fights
    /// (tower, VIP stage, dungeon boss, world boss), each of which calls back when its log has been played.
    /// The battlefield ("Combat" with Map and CombatLogPlayer, "Canvas - CombatHud") lives while the screen is hidden.
    /// </summary>
    public class CombatUIController : BasicSceneController<CombatUIView>
    {
        public const string ConfigPath = "Combat/CombatPlayerConfig";
        /// <summary>Pause before each auto fight: the dead of the last fight fade out (FadeAlphaOnDead) before the field is cleared.</summary>
        public const float AutoCombatInterval = 2f;

        private static readonly CombatUIController mInstance = new CombatUIController();

        public static CombatUIController Instance
        {
            get { return mInstance; }
        }

        private CombatLogPlayer mLogPlayer;
        private Coroutine mAutoCombat;

        public CombatType CurCombatType { get; private set; }

        public bool IsShowingCombat
        {
            get { return IsViewAlive && View.isActiveAndEnabled; }
        }

        public int QuickFightNum { get; set; }

        public bool RankActiviBtnShown { get; private set; }

        /// <summary>The last log played to its end, with its result.</summary>
        public CombatLog LastLog { get; private set; }

        /// <summary>
        /// A special fight may start only while no other special fight runs.
        /// </summary>
        public bool CanCombatSpecial
        {
            get { return CurCombatType == CombatType.None || CurCombatType == CombatType.AutoCombat; }
        }

        public CombatLogPlayer LogPlayer
        {
            get
            {
                if (mLogPlayer == null)
                {
                    var hud = new GameObject("Canvas - CombatHud").AddComponent<CombatHud>();
                    var root = new GameObject("Combat");
                    var camera = new GameObject("Camera");
                    camera.AddComponent<Camera>();
                    camera.transform.SetParent(root.transform, false);
                    root.AddComponent<CombatCamera>();
                    var map = new GameObject("Map").AddComponent<Map>();
                    map.transform.SetParent(root.transform, false);
                    mLogPlayer = root.AddComponent<CombatLogPlayer>();
                    var text = Resources.Load<TextAsset>(ConfigPath);
                    mLogPlayer.Initialize(JsonConvert.DeserializeObject<CombatPlayerConfigInfo>(text.text), hud, map);
                }
                return mLogPlayer;
            }
        }

        /// <summary>
        /// Starts the idle auto-combat once the game data is in.
        /// </summary>
        public void Init()
        {
            if (mAutoCombat == null)
                mAutoCombat = M6Main.Instance.StartCoroutine(autoCombat());
        }

        /// <summary>
        /// Reset on start and logout: no fight runs, the screen and the battlefield are gone.
        /// </summary>
        public void Clear()
        {
            if (mAutoCombat != null && M6Main.Instance != null)
                M6Main.Instance.StopCoroutine(mAutoCombat);
            mAutoCombat = null;
            if (mLogPlayer != null)
            {
                UnityEngine.Object.Destroy(mLogPlayer.Hud.gameObject);
                UnityEngine.Object.Destroy(mLogPlayer.gameObject);
            }
            mLogPlayer = null;
            CurCombatType = CombatType.None;
            QuickFightNum = 0;
            RankActiviBtnShown = false;
            LastLog = null;
            if (IsViewAlive)
                View.Dispose();
        }

        /// <summary>
        /// Back to the combat screen: the other scenes close, the combat view shows with the main screen's HUD.
        /// </summary>
        public IEnumerator ShowCombat()
        {
            UISystem.Instance.Clear();
            HUDController.Instance.SetHudState(HUDViewState.TopBtns | HUDViewState.PlayerBar | HUDViewState.Bottom);
            yield return M6Main.Instance.StartCoroutine(CreateViewAsync(() => View.Show()));
            Init();
        }

        protected override void OnBind(CombatUIView view)
        {
            base.OnBind(view);
            view.RankActiviBtn.gameObject.SetActive(RankActiviBtnShown);
            view.InfoPanel.SetActive(false);
            view.RankActiviBtn.onClick.AddListener(() =>
            {
                var dialog = MonoView.Create<RankActiveDialog>().View;
                DialogSystem.Instance.Show(dialog);
                dialog.Init();
            });
        }

        public void SetInfoPanel(string title, string info)
        {
            if (IsViewAlive)
                View.SetInfoPanel(title, info);
        }

        public void ShowRankActiviBtn(bool show)
        {
            RankActiviBtnShown = show;
            if (IsViewAlive)
                View.RankActiviBtn.gameObject.SetActive(show);
        }

        /// <summary>
        /// Each VIP level gained adds one quick fight for the day.
        /// </summary>
        public void VipLvChange(int change)
        {
            QuickFightNum += change;
        }

        public IEnumerator GiveTowerData(CombatLog log, Action callback)
        {
            return playSpecial(CombatType.Tower, log, callback);
        }

        public IEnumerator GiveVipSenceData(CombatLog log, Action callback)
        {
            return playSpecial(CombatType.VipSence, log, callback);
        }

        /// <summary>
        /// isContinue: more fights of the dungeon follow, so the info panel stays, moves on one NPC and the model's ShowFight(true)
        /// plays the next; only the last fight calls back.
        /// </summary>
        public IEnumerator GiveSenceCopyBossData(CombatLog log, bool isContinue, Action callback)
        {
            return playSpecial(CombatType.SenceCopyBoss, log, callback, isContinue);
        }

        public IEnumerator GiveWorldBossData(CombatLog log, Action callback)
        {
            return playSpecial(CombatType.WorldBoss, log, callback);
        }

        /// <summary>
        /// Stops the auto fight on screen (its award was given by the server and is applied), plays the log, then gives
        /// the field back to the auto-combat.
        /// </summary>
        private IEnumerator playSpecial(CombatType type, CombatLog log, Action callback, bool keepInfo = false)
        {
            CurCombatType = type;
            LogPlayer.Stop();
            yield return null;
            yield return M6Main.Instance.StartCoroutine(play(log));
            CurCombatType = CombatType.None;
            if (!keepInfo && IsViewAlive)
                View.InfoPanel.SetActive(false);
            if (type == CombatType.SenceCopyBoss && keepInfo)
            {
                Singleton<SenceCopyModel>.Instance.SetSenceCopyInfo();
                Singleton<SenceCopyModel>.Instance.ShowFight(true);
                yield break;
            }
            if (callback != null)
                callback();
        }

        private IEnumerator autoCombat()
        {
            while (true)
            {
                while (CurCombatType != CombatType.None)
                    yield return null;
                yield return new WaitForSeconds(AutoCombatInterval);
                if (CurCombatType != CombatType.None || Singleton<SenceCopyModel>.Instance.ShowFight())
                    continue;
                CurCombatType = CombatType.AutoCombat;
                GameResponse reply = null;
                HTTP.JsonAct(UrlConfig.FIGHT, null, ret => reply = ret);
                while (reply == null)
                    yield return null;
                if (reply.code == 0 && CurCombatType == CombatType.AutoCombat)
                {
                    CombatLog log = reply.data.GetType<CombatLog>();
                    yield return M6Main.Instance.StartCoroutine(play(log));
                    if (log.award != null)
                        HUDController.Instance.ShowCombatGetText(string.Format("经验+{0} 金币+{1}", log.award.exp, log.award.gold));
                }
                if (CurCombatType == CombatType.AutoCombat)
                    CurCombatType = CombatType.None;
            }
        }

        /// <summary>
        /// Plays the log (or what is left of it when a special fight stops it), then adds its award: the bag takes its
        /// packageChange and the profile is fetched again for the gold, exp and smelting the server added.
        /// </summary>
        private IEnumerator play(CombatLog log)
        {
            LogPlayer.StartCoroutine(LogPlayer.PlayLog(log));
            while (LogPlayer.IsPlaying && LogPlayer.CurrentLog == log)
                yield return null;
            LastLog = log;
            if (log.packageChange != null)
                Singleton<PackageModel>.Instance.ModifyPackage(log.packageChange);
            if (log.award != null && (log.award.exp != 0 || log.award.gold != 0 || log.award.smelting != 0))
                Singleton<UserModel>.Instance.RequestUserInfo();
        }
    }
}
