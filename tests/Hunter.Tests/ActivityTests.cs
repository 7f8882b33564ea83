/*
 * Drives the activity screen, red packets and the ranking activity through the game UI, each test
 * starting from a fresh Game.Login. The helpers open the activity view, find month tiles by their
 * day-of-month name, and read the name of a button's override sprite, which the tests treat as the
 * claimed or unclaimed state. Several tests claim something, switch to another tab and back, and
 * then check the claimed state on the view as shown again. Waits go through Game.WaitFor inside
 * Assert.True, so a condition that never comes true fails the test.
 */
using System;
using System.Linq;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.CombatUI;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using LitJson;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class ActivityTests
    {
        /// <summary>
        /// Clicks the HUD's activity button after a half-second pause and waits for an ActivityView
        /// to exist. It then pauses another second before handing the view back, so callers start
        /// from a settled screen.
        /// </summary>
        static ActivityView OpenActivity(HUDView hud)
        {
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Activity);
            ActivityView view = null;
            // The assignment inside the lambda keeps the view found by the last check, so that
            // view is the one returned.
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<ActivityView>()) != null));
            Player.Wait(1);
            return view;
        }

        /// <summary>The bag as Bag.getBag would give it: slots, nothing held.</summary>
        static void SetBag(int slot)
        {
            // Builds the bag reply by string concatenation. With slot 0 the bag has no room at
            // all, which FullBagStopsClaim relies on; items and equip are null, so nothing is
            // held.
            PackageModel.Instance.SetBag(JsonMapper.ToObject("{\"slot\":" + slot + ",\"nextOpenTime\":0,\"items\":null,\"equip\":null}"));
        }

        static Transform Tile(ActivityView view, int date)
        {
            // Month tiles are children of the week grid named by day, so date 12 looks up
            // .../WeekIconGrid/12. Find returns null when no tile has that name, which callers
            // check inside their waits.
            return view.transform.Find("MonthDateLoginView/WeekIconGrid/" + date);
        }

        static string Sprite(Transform button)
        {
            // Reads overrideSprite, not sprite, from the button's Image child. A missing override
            // gives an empty string, so Contains checks fail instead of throwing.
            var image = button.Find("Image").GetComponent<Image>().overrideSprite;
            return image == null ? "" : image.name;
        }

        [Fact]
        public void SevenDayClaimMarksDayClaimed()
        {
            ActivityView view = OpenActivity(Game.Login());
            Game.Click(view.SevenLogin);
            SevenLoginView seven = view.GetComponentInChildren<SevenLoginView>();
            // Waits until the day's button is both clickable and showing the GetAward sprite
            // before clicking it.
            Assert.True(Game.WaitFor(() => seven.GetItemBtn.interactable && Sprite(seven.GetItemBtn.transform).Contains("GetAward")));
            Game.Click(seven.GetItemBtn);
            Player.Wait(1);
            // Leaving for the monthly tab and returning means the claimed state is checked on the
            // seven-day view as it is shown again, not as it was left after the click.
            Game.Click(view.MonthLogin);
            Player.Wait(1);
            Game.Click(view.SevenLogin);
            Assert.True(Game.WaitFor(() => Sprite(seven.GetItemBtn.transform).Contains("HasAward")));
            Assert.False(seven.GetItemBtn.interactable);
            // Buttons in BtnList are named by day. The reward icon for day 2 shows its LevelText,
            // while day 3's does not, and neither does the first entry of its reward list.
            Game.Click(seven.BtnList.transform.Find("2"));
            Assert.True(seven.ItemIcon.transform.Find("LevelText").gameObject.activeSelf);
            Game.Click(seven.BtnList.transform.Find("3"));
            Assert.False(seven.ItemIcon.transform.Find("LevelText").gameObject.activeSelf);
            Assert.False(seven.GetItemList.transform.Find("0/LevelText").gameObject.activeSelf);
        }

        [Fact]
        public void MonthlyMakeUpLowersMakeUpsLeft()
        {
            // Uses the local clock's day of month, and every tile below is found as today minus an
            // offset.
            int today = DateTime.Now.Day;
            if (today < 5)
                return; // three make-ups and one more missed day need the 5th of the month or later
            ActivityView view = OpenActivity(Game.Login());
            // Waits until yesterday's tile exists and shows its Text child, which the later checks
            // read as a missed day still open to a make-up.
            Assert.True(Game.WaitFor(() => Tile(view, today - 1) != null && Tile(view, today - 1).Find("Text").gameObject.activeSelf));
            // Makes up three days in a row: with today the 10th, dates 9, 8 and 7 are clicked,
            // each confirmed through its LoginAddDialog, and the loop stops before 6.
            for (int date = today - 1; date > today - 4; date--)
            {
                Game.Click(Tile(view, date));
                LoginAddDialog add = null;
                Assert.True(Game.WaitFor(() => (add = Object.FindObjectOfType<LoginAddDialog>()) != null));
                Player.Wait(0.5f);
                Game.Click(add.OKBtn);
                Player.Wait(1);
            }
            Game.Click(view.SevenLogin);
            Player.Wait(1);
            Game.Click(view.MonthLogin);
            // After three make-ups, days today-1 and today-3 carry HasGet, and today-4 (the 6th in
            // the example) no longer shows its Text. Clicking it must open a ConfirmDialog with
            // the expected used-up text.
            Assert.True(Game.WaitFor(() => Tile(view, today - 1).Find("HasGet").gameObject.activeSelf));
            Assert.True(Tile(view, today - 3).Find("HasGet").gameObject.activeSelf);
            Assert.False(Tile(view, today - 4).Find("Text").gameObject.activeSelf);
            Game.Click(Tile(view, today - 4));
            ConfirmDialog confirm = null;
            Assert.True(Game.WaitFor(() => (confirm = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("本月补签次数已用完", confirm.txt_content.text);
        }

        [Fact]
        public void RebateClaimMarksTier()
        {
            ActivityView view = OpenActivity(Game.Login());
            Game.Click(view.AllServerRebateBtn);
            AllServerRebateView rebate = view.GetComponentInChildren<AllServerRebateView>();
            // The all-server rebate grid must hold exactly two tiers, and the first must start out
            // claimable.
            Assert.True(Game.WaitFor(() => rebate.Grid.transform.childCount == 2));
            Button first = rebate.Grid.transform.GetChild(0).Find("AllServer/Button").GetComponent<Button>();
            Assert.True(first.interactable);
            Game.Click(first);
            Player.Wait(1);
            // Switching to the single rebate tab and back makes the checks below read the
            // redisplayed grid.
            Game.Click(view.SingleRebateBtn);
            Player.Wait(1);
            Game.Click(view.AllServerRebateBtn);
            // The claimed first tier shows the HasAward sprite and no longer takes clicks, while
            // the second tier still shows NotAward.
            Assert.True(Game.WaitFor(() => Sprite(rebate.Grid.transform.GetChild(0).Find("AllServer/Button")).Contains("HasAward")));
            Assert.False(rebate.Grid.transform.GetChild(0).Find("AllServer/Button").GetComponent<Button>().interactable);
            Assert.Contains("NotAward", Sprite(rebate.Grid.transform.GetChild(1).Find("AllServer/Button")));
        }

        [Fact]
        public void RobbingPacketShowsDiamonds()
        {
            HUDView hud = Game.Login();
            // The red packet button must be shown and the controller's isRedBagTime flag must
            // agree before the packet dialog is opened.
            Assert.True(Game.WaitFor(() => hud.RedBagButton.gameObject.activeSelf));
            Assert.True(HUDController.Instance.isRedBagTime);
            Player.Wait(0.5f);
            Game.Click(hud.RedBagButton);
            RedPackctDialog dialog = null;
            // Waits for the packet dialog and for at least one packet in its grid, then robs the
            // first packet.
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<RedPackctDialog>()) != null && dialog.PackctGrid.transform.childCount > 0));
            Player.Wait(0.5f);
            Game.Click(dialog.PackctGrid.transform.GetChild(0).GetComponent<RedPackctDetail>().RobRedPackctButton);
            TipsDialog tip = null;
            Assert.True(Game.WaitFor(() => (tip = Object.FindObjectOfType<TipsDialog>()) != null && tip.TipsText.text.Contains("抢到")));
            // Takes the second space-separated word of the tip and keeps only its digits, so a
            // word such as abc37x gives 37. int.Parse throws if that word has no digits.
            int diamond = int.Parse(new string(tip.TipsText.text.Split(' ')[1].Where(char.IsDigit).ToArray()));
            Assert.InRange(diamond, 1, 100);
            // The log grid may fill later than the tip appears, so this wait allows five seconds.
            // Its first row must show the same count as the tip.
            Assert.True(Game.WaitFor(() => dialog.PackctLogGrid.transform.childCount > 0, 5));
            Assert.Equal(diamond.ToString(), dialog.PackctLogGrid.transform.GetChild(0).Find("DiamondText").GetComponent<Text>().text);
        }

        [Fact]
        public void RankingActivityButtonOpensItsRanking()
        {
            HUDView hud = Game.Login();
            Player.Wait(0.5f);
            // The ranking activity button lives on the combat screen opened from Btn_Index, and it
            // must be active before it is clicked.
            Game.Click(hud.Btn_Index);
            CombatUIView combat = null;
            Assert.True(Game.WaitFor(() => (combat = Object.FindObjectOfType<CombatUIView>()) != null && combat.RankActiviBtn.gameObject.activeSelf));
            Player.Wait(0.5f);
            Game.Click(combat.RankActiviBtn);
            RankActiveDialog dialog = null;
            // Waits until the dialog's rank text is filled, then checks the title and that the
            // rank line begins with the expected label.
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<RankActiveDialog>()) != null && dialog.RankText.text.Length > 0));
            Assert.Equal("冲级排行", dialog.TitleText.text);
            Assert.StartsWith("等级第一名：", dialog.RankText.text);
        }

        [Fact]
        public void FullBagStopsClaim()
        {
            ActivityView view = OpenActivity(Game.Login());
            // Shrinks the client's bag to zero slots after the screen is open, so today's reward
            // has nowhere to go.
            SetBag(0);
            int today = DateTime.Now.Day;
            // Today's tile shows Choose while its reward is unclaimed. Clicking it must then bring
            // the ConfirmDialog with the full-bag text.
            Assert.True(Game.WaitFor(() => Tile(view, today) != null && Tile(view, today).Find("Choose").gameObject.activeSelf));
            Game.Click(Tile(view, today));
            ConfirmDialog confirm = null;
            Assert.True(Game.WaitFor(() => (confirm = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("背包已满", confirm.txt_content.text);
            // After the tab round trip Choose is still shown, so the refused claim left today
            // unclaimed.
            Game.Click(view.SevenLogin);
            Player.Wait(1);
            Game.Click(view.MonthLogin);
            Player.Wait(1);
            Assert.True(Tile(view, today).Find("Choose").gameObject.activeSelf);
        }
    }
}
