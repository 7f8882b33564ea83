/*
 * Exercises the dialog layer on the login screen. It covers top-message timing and width, the
 * named loading overlay, stacked dialogs that hide and restore each other, and a notice dialog
 * whose text comes from the server reply. It also covers ModalTipController's priority queue.
 * StartLogin waits until the login view is up with a server chosen and no loading overlay, so
 * later dialogs are not mixed with startup UI. The queue test drives a local IModalTipRequest that
 * logs each show into a shared list, and calls its stored close callback by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Galletor.Hunter;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.ModalTip;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Login;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class DialogTests
    {
        static LoginView StartLogin()
        {
            Game.Start();
            LoginView login = null;
            // The check for no loading overlay matters because OverlayStaysUntilLastNameCloses
            // counts on no other loading view being present.
            Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && LoginModel.Instance.CurrentServer != null && Object.FindObjectOfType<LoadingView>() == null));
            Player.Wait(0.5f);
            return login;
        }

        [Fact]
        public void TopMessageShowsThenGoesAfterTwoSeconds()
        {
            StartLogin();
            TopMsgController.Instance.showMsg("hello");
            TipsDialog tip = Object.FindObjectOfType<TipsDialog>();
            Assert.Equal("hello", tip.TipsText.text);
            // The width works out as 5 characters × 20 + 30 = 130 for "hello", as asserted.
            Assert.Equal(5 * 20 + 30, tip.Background.GetComponent<RectTransform>().sizeDelta.x);
            // At 1.8 s the tip must still exist, and by 2.2 s it must be gone, which brackets a
            // two-second lifetime.
            Player.Wait(1.8f);
            Assert.NotNull(Object.FindObjectOfType<TipsDialog>());
            Player.Wait(0.4f);
            Assert.Null(Object.FindObjectOfType<TipsDialog>());
        }

        [Fact]
        public void OverlayStaysUntilLastNameCloses()
        {
            StartLogin();
            LoadingViewController.Instance.Show("a");
            LoadingViewController.Instance.Show("b");
            // "a" is shown twice but closed once. The overlay still disappears after "b" closes,
            // so a repeated name counts only once.
            LoadingViewController.Instance.Show("a");
            LoadingViewController.Instance.close("a");
            // A frame is stepped before each check so the close can take effect.
            Player.Step();
            Assert.NotNull(Object.FindObjectOfType<LoadingView>());
            LoadingViewController.Instance.close("b");
            Player.Step();
            Assert.Null(Object.FindObjectOfType<LoadingView>());
        }

        [Fact]
        public void SecondDialogHidesFirstAndClosingBringsItBack()
        {
            StartLogin();
            bool ok = false, cancel = false;
            // The confirm dialog has no OK callback, and only its cancel is tracked.
            DialogSystem.Instance.ShowConfirmDialog("one", null, () => cancel = true);
            ConfirmDialog first = Object.FindObjectOfType<ConfirmDialog>();
            DialogSystem.Instance.ShowAffirmDialog("two", "title", () => ok = true);
            AffirmDialog second = Object.FindObjectOfType<AffirmDialog>();
            Assert.Equal("title", second.txt_title.text);
            // Opening the second dialog deactivates the first rather than destroying it.
            Assert.False(first.gameObject.activeSelf);
            Player.Wait(0.5f);
            Game.Click(second.Ok);
            Assert.True(ok);
            // Closing the top dialog reactivates the one beneath it.
            Assert.True(first.gameObject.activeSelf);
            Player.Wait(0.5f);
            Game.Click(first.Cancel);
            Player.Step();
            Assert.True(cancel);
            Assert.Null(Object.FindObjectOfType<ConfirmDialog>());
            // Once the last dialog closes, no dialog is left current.
            Assert.Null(DialogSystem.Instance.CurDialog);
        }

        [Fact]
        public void NoticeShowsServerText()
        {
            LoginView login = StartLogin();
            Game.Click(login.NoticeButton);
            NoticeDialog notice = null;
            Assert.True(Game.WaitFor(() => (notice = Object.FindObjectOfType<NoticeDialog>()) != null));
            // The expected text comes from the same reply file under acts in the test output
            // folder, so both sides share one source.
            var reply = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "acts", "Index.showNotice.json")));
            Assert.Equal((string)reply["content"], notice.txt_content.text);
            Player.Wait(0.5f);
            Game.Click(notice.Ok);
            Player.Step();
            Assert.Null(Object.FindObjectOfType<NoticeDialog>());
        }

        /// <summary>
        /// The fake request records its name when shown and keeps onClosed in Closed, so the test
        /// decides when each tip ends.
        /// </summary>
        sealed class Tip : IModalTipRequest
        {
            public readonly string Name;
            public Action Closed;
            readonly List<string> shown;

            public Tip(string name, Priority priority, List<string> shown) { Name = name; Priority = priority; this.shown = shown; }

            public Priority Priority { get; private set; }

            public void Show(Action onClosed) { shown.Add(Name); Closed = onClosed; }
        }

        [Fact]
        public void QueueShowsByPriorityAndHoldsBackBlocked()
        {
            Game.Start();
            var queue = ModalTipController.Instance;
            // The queue only advances when updated, so it is registered to run on each stepped
            // frame.
            M6Main.Instance.RegisterUpdatable(queue);
            var shown = new List<string>();
            Tip low = new Tip("low", Priority.Low, shown), normal = new Tip("normal", Priority.Normal, shown),
                high1 = new Tip("high1", Priority.High, shown), high2 = new Tip("high2", Priority.High, shown);
            // Normal priority is blocked before anything is queued, so the normal tip waits even
            // though it outranks low.
            queue.Block(Priority.Normal);
            queue.Add(low);
            queue.Add(normal);
            queue.Add(high1);
            queue.Add(high2);
            // high2 is added twice; the final count of 4 shows it is shown only once.
            queue.Add(high2);
            // One frame shows only the highest-priority tip, one at a time.
            Player.Step();
            Assert.Equal(new[] { "high1" }, shown);
            // Right after a close, the EventSystem stays disabled until the next frame re-enables
            // it.
            high1.Closed();
            Assert.False(Player.Find("EventSystem").GetComponent<EventSystem>().enabled);
            Player.Step();
            Assert.True(Player.Find("EventSystem").GetComponent<EventSystem>().enabled);
            high2.Closed();
            Player.Step();
            // The blocked normal tip is skipped, so low comes after the high tips.
            low.Closed();
            Player.Step();
            Assert.Equal(new[] { "high1", "high2", "low" }, shown);
            // Unblocking lets the held normal tip show on the next frame.
            queue.Unblock(Priority.Normal);
            Player.Step();
            Assert.Equal(new[] { "high1", "high2", "low", "normal" }, shown);
            normal.Closed();
            Player.Step();
            // After the last close nothing further is shown, including the duplicate high2.
            Assert.Equal(4, shown.Count);
        }
    }
}
