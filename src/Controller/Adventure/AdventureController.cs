/*
 * Runs the adventure screen's tab bar. Show selects the tab of the given module and opens it. Each
 * later tab change goes through SBar_SelectedChanged, which opens the VIP stage directly and
 * refuses a module whose unlock level the player has not reached by snapping back to the last tab.
 * Otherwise it calls showType to show the module and request its data. The three flag setters
 * refresh the red dots that Init registers.
 */
using System;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;

namespace Galletor.Hunter.Controller.Adventure
{
    /// <summary>
    /// The adventure screen. SBar tabs in order: Questions, Tower, WorldBoss, Endless, SenceCopy, Abattoir, VipSence;
    /// AdventureTypes gives the module of each but the last (VipSence has no ModuleEnum member).
    /// </summary>
    public class AdventureController : BasicSceneController<AdventureView>
    {
        private static readonly AdventureController mInstance = new AdventureController();

        public static AdventureController Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// An entry's index here equals its SBar tab index, for tabs 0 to 5.
        /// </summary>
        public readonly ModuleEnum[] AdventureTypes =
        {
            ModuleEnum.Questions, ModuleEnum.Tower, ModuleEnum.WorldBoss, ModuleEnum.Endless, ModuleEnum.SenceCopy, ModuleEnum.Abattoir,
        };

        /// <summary>
        /// Tab 6 lies past the end of AdventureTypes, so it is handled before the array lookup.
        /// </summary>
        private const int VipSenceIndex = 6;

        public bool huanjing_guide;

        private bool _tower;
        private bool _unlimitedBoss;
        private bool _senceCopy;

        public bool tower { get { return _tower; } set { _tower = value; refreshIcon(); } }
        public bool unlimitedBoss { get { return _unlimitedBoss; } set { _unlimitedBoss = value; refreshIcon(); } }
        public bool senceCopy { get { return _senceCopy; } set { _senceCopy = value; refreshIcon(); } }

        public void Init()
        {
            ShowIconTipsController tips = ShowIconTipsController.Instance;
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), data => tower);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), data => unlimitedBoss);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), data => senceCopy);
            tips.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), data => tower || unlimitedBoss || senceCopy);
        }

        public void Show(ModuleEnum type)
        {
            base.Show();
            View.SBar.Init();
            // Removing before adding keeps a single subscription however often Show is called.
            View.SBar.SelectedChanged -= SBar_SelectedChanged;
            View.SBar.SelectedChanged += SBar_SelectedChanged;
            View.SBar.SelectedIndex = Array.IndexOf(AdventureTypes, type);
            showType(type);
        }

        /// <summary>
        /// The tab to restore when a locked module is picked. showType and the VIP branch keep it
        /// current.
        /// </summary>
        private int _lastIndex;

        private void SBar_SelectedChanged()
        {
            int index = View.SBar.SelectedIndex;
            if (index == VipSenceIndex)
            {
                _lastIndex = index;
                // The VIP stage is shown by hand: only child 6 of GO_Children stays active.
                for (int i = 0; i < View.GO_Children.Length; i++)
                {
                    View.GO_Children[i].SetActive(i == VipSenceIndex);
                }
                View.VipSenceView.Show();
                return;
            }
            ModuleEnum type = AdventureTypes[index];
            UnlockSystemVO unlock = StaticHttpData.Instance.GetUnlockSystem(type);
            // No unlock entry means no level limit. Example: unlock_lv 30 with the player at level
            // 25 is refused.
            if (unlock != null && Singleton<UserModel>.Instance.Level < unlock.unlock_lv)
            {
                // Snapping back before the dialog keeps the bar on the tab that is actually shown.
                View.SBar.SelectedIndex = _lastIndex;
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "level not enough"));
                return;
            }
            showType(type);
        }

        private void showType(ModuleEnum type)
        {
            // Stores the index, not the module, so a later refusal can set SBar back directly.
            _lastIndex = Array.IndexOf(AdventureTypes, type);
            View.Show(type);
            // Tower and SenceCopy data arrive by callback, so their views fill in after the server
            // replies. Questions and WorldBoss get only View.Show.
            switch (type)
            {
                case ModuleEnum.Tower:
                    Singleton<TowerModel>.Instance.RequestMain(() => View.TowerView.SetData(Singleton<TowerModel>.Instance.CurTowerVO));
                    break;
                case ModuleEnum.Endless:
                    View.EndlessView.UpdateView();
                    break;
                case ModuleEnum.SenceCopy:
                    Singleton<SenceCopyModel>.Instance.RequestMain(vo => View.SenceCopyView.SetData(vo));
                    break;
                case ModuleEnum.Abattoir:
                    View.AbattoirView.Init();
                    break;
            }
        }

        private void refreshIcon()
        {
            ShowIconTipsController tips = ShowIconTipsController.Instance;
            tips.CallNotice(ShowIconTipsController.ButtonName.Adventure_Tower.ToString(), tower);
            tips.CallNotice(ShowIconTipsController.ButtonName.Adventure_UnlimitedBoss.ToString(), unlimitedBoss);
            tips.CallNotice(ShowIconTipsController.ButtonName.Adventure_SenceCopy.ToString(), senceCopy);
            // The HUD adventure button shows a dot when any of the three flags is set.
            tips.CallNotice(ShowIconTipsController.ButtonName.HUD_AdventureBtn.ToString(), tower || unlimitedBoss || senceCopy);
        }
    }
}
