/*
 * Plays the adventure screen's tabs through the UI: a locked tab, the tower, the endless trial and
 * the VIP stages. Each test uses a new character whose level and VIP level come from environment
 * variables read at login. Open sets those variables only for the length of Game.Login and clears
 * them in a finally block, even if login throws, so later logins in the same process start from
 * defaults. Fights end in win or loss dialogs found by type, with fifteen-second waits, and Settle
 * then waits for the loading overlay to close before the test returns.
 */
using System;
using System.Linq;
using Galletor.Hunter.View.Adventure;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class AdventureTests
    {
        /// <summary>A new character of that level and VIP level, on the adventure screen.</summary>
        static AdventureView Open(int level, int vip = 0)
        {
            HUDView hud;
            Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", level.ToString());
            Environment.SetEnvironmentVariable("HUNTER_START_VIPLV", vip.ToString());
            try { hud = Game.Login(); }
            finally
            {
                Environment.SetEnvironmentVariable("HUNTER_START_LEVEL", null);
                Environment.SetEnvironmentVariable("HUNTER_START_VIPLV", null);
            }
            Player.Wait(0.5f);
            // The adventure screen is reached from the HUD button after a half-second pause, and
            // the first AdventureView found is returned.
            Game.Click(hud.Btn_Adventure);
            AdventureView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AdventureView>()) != null));
            Player.Wait(0.5f);
            return view;
        }

        /// <summary>Lets the profile refresh after a fight's award arrive (its loading overlay closes), so no request outlives the test.</summary>
        static void Settle()
        {
            // Fails the test if a LoadingView is still present when the wait gives up.
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<LoadingView>() == null));
        }

        /// <summary>
        /// Waits for any ConfirmDialog and returns it. Both the locked-tab message and the fight
        /// confirmation come through this dialog.
        /// </summary>
        static ConfirmDialog Confirm()
        {
            ConfirmDialog dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<ConfirmDialog>()) != null));
            return dialog;
        }

        [Fact]
        public void LockedTabSaysSo()
        {
            // At level 15 the WorldBoss tab must refuse with the confirm text, and its page, the
            // third entry of GO_Children, must stay hidden.
            var view = Open(15);
            Game.Click(view.SBar.transform.Find("WorldBoss"));
            Assert.Equal("等级不足", Confirm().txt_content.text);
            Assert.False(view.GO_Children[2].activeSelf);
        }

        [Fact]
        public void TowerShowsFloorBrowsesAndWinsAFight()
        {
            // Level 16 opens the tower on floor 1 with a challenge button. Browsing up to floor 2
            // hides that button, and Btn_Prev brings back floor 1.
            var view = Open(16);
            Game.Click(view.SBar.transform.Find("Tower"));
            var tower = view.TowerView;
            Assert.True(Game.WaitFor(() => tower.Txt_Title.text == "深渊宝藏 第1层"));
            Assert.True(tower.Btn_Challenge.gameObject.activeSelf);
            Game.Click(tower.Btn_Next);
            Assert.True(Game.WaitFor(() => tower.Txt_Title.text == "深渊宝藏 第2层"));
            Assert.False(tower.Btn_Challenge.gameObject.activeSelf);
            Game.Click(tower.Btn_Prev);
            Assert.True(Game.WaitFor(() => tower.Txt_Title.text == "深渊宝藏 第1层"));
            // Challenging asks for confirmation first, and the win dialog is given up to fifteen
            // seconds while the fight plays.
            Game.Click(tower.Btn_Challenge);
            Game.Click(Confirm().Ok);
            TowerWinDialog win = null;
            Assert.True(Game.WaitFor(() => (win = Object.FindObjectOfType<TowerWinDialog>()) != null, 15));
            Assert.StartsWith("第1关：", win.Txt_Name.text);
            // The damage text must hold the player's current Attack between > and <, that is, as
            // the content of a markup tag.
            Assert.Contains(">" + Galletor.Hunter.Model.User.UserModel.Instance.Attack + "<", win.Txt_Damage.text);
            Settle();
        }

        /// <summary>The endless tab shows the floor, and its challenge ends in the dialog T once played.</summary>
        static T EndlessFight<T>(AdventureView view, int floor) where T : Object
        {
            // Selects the Endless tab on every call, so the same helper also works after the
            // screen has been reopened.
            Game.Click(view.SBar.transform.Find("Endless"));
            // The expected title ends with the floor number and its floor suffix, so this wait
            // also proves which floor is shown before challenging.
            Assert.True(Game.WaitFor(() => view.EndlessView.Txt_Title.text == "无尽试炼 第" + floor + "层"));
            Game.Click(view.EndlessView.Btn_Challenge);
            Game.Click(Confirm().Ok);
            T dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<T>()) != null, 15));
            return dialog;
        }

        [Fact]
        public void EndlessClearsFloorOneAndLosesAboveThePlayersPower()
        {
            // At level 20 floor 1 is won. Gained and total experience (100) and money (200) are
            // equal, because nothing was earned before this clear.
            var win = EndlessFight<TowerWinDialog>(Open(20), 1);
            Assert.Equal("获得经验：<color=#4FDD09>100</color>\n累积获得经验：<color=#4FDD09>100</color>\n获得金钱：<color=#4FDD09>200</color>\n累积获得金钱：<color=#4FDD09>200</color>", win.Txt_Endless.text);
            // After closing, the adventure screen is opened again from the HUD. The floor 2 fight
            // must end in the loss dialog naming the opponent.
            Game.Click(win.Btn_Close);
            Game.Click(Object.FindObjectOfType<HUDView>().Btn_Adventure);
            AdventureView view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<AdventureView>()) != null));
            var loss = EndlessFight<TowerLosDialog>(view, 2);
            Assert.Equal("惜败与名人堂第2名妖狼", loss.Txt_Name.text);
            Settle();
        }

        [Fact]
        public void VipStageFightCountsARunUntilNoneLeft()
        {
            // With VIP level 1 the first stage is expected to allow two runs. Each run shows in
            // the stage name as (1/2), then (2/2), and a third click is refused.
            var view = Open(15, 1);
            Game.Click(view.SBar.transform.Find("VipSence"));
            VipSenceDetail stage = null;
            Assert.True(Game.WaitFor(() => (stage = view.VipSenceView.GetComponentsInChildren<VipSenceDetail>().FirstOrDefault()) != null));
            Player.Wait(0.5f);
            for (int run = 1; run <= 2; run++)
            {
                Game.Click(stage);
                // WaitFor runs inside the iteration, so the lambda reads the current value of run.
                Assert.True(Game.WaitFor(() => stage.SenceName.text.Contains("(" + run + "/2)"), 15));
            }
            Game.Click(stage);
            Assert.Equal("今日次数已用完", Confirm().txt_content.text);
            Settle();
        }
    }
}
