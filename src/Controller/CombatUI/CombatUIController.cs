using System;
using System.Collections;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.CombatUI;

namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// Runs the combat screen: the idle auto-combat and the special fights (tower, VIP stage, dungeon boss),
    /// each of which calls back when its log has been played.
    /// </summary>
    public class CombatUIController : MonoViewController<CombatUIView>
    {
        private static readonly CombatUIController mInstance = new CombatUIController();

        public static CombatUIController Instance
        {
            get { return mInstance; }
        }

        public CombatType CurCombatType { get; private set; }

        public bool IsShowingCombat { get; private set; }

        public int QuickFightNum { get; set; }

        public bool RankActiviBtnShown { get; private set; }

        /// <summary>
        /// A special fight may start only while no other special fight runs.
        /// </summary>
        public bool CanCombatSpecial
        {
            get { return CurCombatType == CombatType.None || CurCombatType == CombatType.AutoCombat; }
        }

        public void Init()
        {
            throw new NotImplementedException("combat playback: start the idle auto-combat");
        }

        /// <summary>
        /// Reset on start and logout: no fight runs, the screen is gone.
        /// </summary>
        public void Clear()
        {
            CurCombatType = CombatType.None;
            IsShowingCombat = false;
            QuickFightNum = 0;
            RankActiviBtnShown = false;
            if (IsViewAlive)
                View.Dispose();
        }

        public IEnumerator ShowCombat()
        {
            throw new NotImplementedException("combat playback: show the combat screen");
        }

        public void SetInfoPanel(string title, string info)
        {
            View.SetInfoPanel(title, info);
        }

        public void ShowRankActiviBtn(bool show)
        {
            RankActiviBtnShown = show;
            if (IsViewAlive)
                View.RankActiviBtn.gameObject.SetActive(show);
        }

        public void VipLvChange(int change)
        {
            throw new NotImplementedException("combat playback: vip level change");
        }

        public IEnumerator GiveTowerData(CombatLog log, Action callback)
        {
            throw new NotImplementedException("combat playback: tower fight");
        }

        public IEnumerator GiveVipSenceData(CombatLog log, Action callback)
        {
            throw new NotImplementedException("combat playback: vip stage fight");
        }

        public IEnumerator GiveSenceCopyBossData(CombatLog log, bool isContinue, Action callback)
        {
            throw new NotImplementedException("combat playback: dungeon boss fight");
        }

        public IEnumerator GiveArenaData(CombatLog log, Action callback)
        {
            throw new NotImplementedException("combat playback: arena fight");
        }
    }
}
