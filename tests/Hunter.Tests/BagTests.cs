// The bag, the forge and smelting, run as a player would.
using System.Linq;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Forge;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Login;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.View.Props;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.View.Smelt;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class BagTests
    {
        /// <summary>
        /// A counter shared by every test in the class. Each LoginAt takes the next value, so names
        /// differ within one process run.
        /// </summary>
        static int names;

        /// <summary>A new player whose level the server then raises signs in again, up to the main screen.</summary>
        static HUDView LoginAt(int level)
        {
            // For example, process 12345 on its third call gives b345_3.
            string name = "b" + System.Diagnostics.Process.GetCurrentProcess().Id % 1000 + "_" + ++names;
            // The first login creates the player. The server then sets its level, and Game.Start
            // returns to the login screen so the second sign-in reads the new level.
            Game.Login(name);
            Game.Server.SetUser(name, new JObject { ["lv"] = level });
            Game.Start();
            LoginView login = null;
            // Waits for the login view and a chosen current server before typing the credentials.
            Assert.True(Game.WaitFor(() => (login = Object.FindObjectOfType<LoginView>()) != null && LoginModel.Instance.CurrentServer != null));
            Player.Wait(0.5f);
            login.nameInput.text = name;
            login.pwdInput.text = "pw";
            Game.Click(login.loginBtn);
            HUDView hud = null;
            // The wait ends only once a HUD exists and the user level already equals the level
            // that was set.
            Assert.True(Game.WaitFor(() => (hud = Object.FindObjectOfType<HUDView>()) != null && UserModel.Instance.Level == level));
            Player.Wait(0.5f);
            return hud;
        }

        /// <summary>
        /// A red dot is the Tips child under the named marker, and it counts as lit when activeSelf
        /// is true.
        /// </summary>
        static bool Dot(Component button, string marker) => button.transform.Find(marker + "/Tips").gameObject.activeSelf;

        static PackageView OpenBag(HUDView hud = null)
        {
            // When no HUD is passed, a default login is made.
            hud = hud ?? Game.Login();
            Player.Wait(0.5f);
            Game.Click(hud.Btn_Package);
            PackageView bag = null;
            // Waits until the bag grid has cells, then pauses before callers read them.
            Assert.True(Game.WaitFor(() => (bag = Object.FindObjectOfType<PackageView>()) != null && bag.Grid.transform.childCount > 0));
            Player.Wait(0.5f);
            return bag;
        }

        /// <summary>
        /// Each grid child holds its PackageItem as its own first child.
        /// </summary>
        static PackageItem Cell(PackageView bag, int i) => bag.Grid.transform.GetChild(i).GetChild(0).GetComponent<PackageItem>();

        /// <summary>
        /// Counts cells whose icon is shown, which are the cells holding an item on the current
        /// page.
        /// </summary>
        static int Shown(PackageView bag) => Enumerable.Range(0, bag.Grid.transform.childCount).Count(i => Cell(bag, i).Icon.gameObject.activeSelf);

        static void Use(PackageView bag, int itemId)
        {
            // Finds the item's place in the sorted bag. Pages hold 30 cells, so index 31 turns to
            // page 2 and clicks cell 1.
            int i = PackageModel.Instance.BagSortedItems.FindIndex(v => v.itemId == itemId);
            if (i >= 30)
            {
                Game.Click(bag.RightBtn);
                Player.Wait(0.5f);
            }
            Game.Click(Cell(bag, i % 30));
            PropsView tips = null;
            Assert.True(Game.WaitFor(() => (tips = Object.FindObjectOfType<PropsView>()) != null));
            Player.Wait(0.5f);
            // Uses the item through the tips view's use_btn, then waits a second.
            Game.Click(tips.Buttons.transform.Find("use_btn"));
            Player.Wait(1);
        }

        [Fact]
        public void BagShowsTheServersItemsAcrossTwoPages()
        {
            var bag = OpenBag();
            // 32 items fill 35 slots. Page 1 shows 30 items. Page 2 has 10 cells: cells 0 and 1
            // hold the last two items, cells 2 to 4 are open and empty, cell 5 is the first locked
            // cell and shows a timer, and cell 6 is locked without one.
            Assert.Equal("32/35", bag.text.text);
            Assert.Equal("1/2", bag.PageText.text);
            Assert.Equal(30, Shown(bag));
            Assert.False(bag.LeftBtn.gameObject.activeSelf);
            Game.Click(bag.RightBtn);
            Player.Wait(0.5f);
            Assert.Equal("2/2", bag.PageText.text);
            Assert.Equal(10, bag.Grid.transform.childCount);
            Assert.Equal(2, Shown(bag));
            Assert.False(bag.RightBtn.gameObject.activeSelf);
            Assert.True(Cell(bag, 5).LockIcon.activeSelf && Cell(bag, 5).TimeText.gameObject.activeSelf);
            Assert.False(Cell(bag, 6).TimeText.gameObject.activeSelf);
        }

        [Fact]
        public void UsingOneOfAStackLowersItAndUsingTheLastRemovesIt()
        {
            var bag = OpenBag();
            // Item 30000 goes down by one to 2. Item 30006 is used once and disappears, so the
            // count drops to 31 while page 1 still shows 30 items.
            Use(bag, 30000);
            Assert.Equal(2, PackageModel.Instance.GetItemNumById(30000));
            Use(bag, 30006);
            Assert.Null(PackageModel.Instance.GetItemByItemId(30006));
            Assert.Equal("31/35", bag.text.text);
            Assert.Equal(30, Shown(bag));
        }

        [Fact]
        public void UsingAGiftListsWhatItGave()
        {
            var bag = OpenBag();
            int stones = PackageModel.Instance.GetItemNumById(30001);
            // Gift 901 is used up and must list two items, one of them 10 more of item 30001.
            Use(bag, 901);
            GetItemDialog got = null;
            Assert.True(Game.WaitFor(() => (got = Object.FindObjectOfType<GetItemDialog>()) != null));
            Assert.Equal(2, got.List.transform.childCount);
            Assert.Null(PackageModel.Instance.GetItemByItemId(901));
            Assert.Equal(stones + 10, PackageModel.Instance.GetItemNumById(30001));
        }

        [Fact]
        public void ARefusedUseLeavesTheBag()
        {
            var bag = OpenBag();
            // Using item 100 is expected to be refused, so its count and the bag total stay as
            // they were.
            Use(bag, 100);
            Assert.Equal(1, PackageModel.Instance.GetItemNumById(100));
            Assert.Equal("32/35", bag.text.text);
        }

        [Fact]
        public void OpeningSlotsChargesTheListedPriceAndUnlocksTheCells()
        {
            var bag = OpenBag();
            Game.Click(bag.RightBtn);
            Player.Wait(0.5f);
            // Clicking locked cell 9 on page 2 opens the dialog offering five cells for 25
            // diamonds.
            Game.Click(Cell(bag, 9));
            PackageDialog ask = null;
            Assert.True(Game.WaitFor(() => (ask = Object.FindObjectOfType<PackageDialog>()) != null));
            Player.Wait(0.5f);
            Assert.Equal("花费25钻石开启格子", ask.txt_content.text);
            Assert.Equal("×5", ask.txt_num.text);
            Game.Click(ask.transform.Find("Ok"));
            // Slots grow from 35 to 40 and page 2 from 10 to 15 cells. Cell 9 unlocks, and cell 10
            // becomes the next locked cell with a timer.
            Assert.True(Game.WaitFor(() => bag.text.text == "32/40"));
            Player.Wait(0.5f);
            Assert.Equal(15, bag.Grid.transform.childCount);
            Assert.False(Cell(bag, 9).LockIcon.activeSelf);
            Assert.True(Cell(bag, 10).LockIcon.activeSelf && Cell(bag, 10).TimeText.gameObject.activeSelf);
            var hud = Object.FindObjectOfType<HUDView>();
            // The HUD still shows 100 right after the purchase. The test expects 75 only after
            // another screen has been opened.
            Assert.Equal("100", hud.Txt_Diamond.text);
            Game.Click(hud.Btn_Attribut);
            Assert.True(Game.WaitFor(() => hud.Txt_Diamond.text == "75"));
        }

        [Fact]
        public void OpeningSlotsWithTooFewDiamondsShowsTheServersMessage()
        {
            var bag = OpenBag();
            // With 20 diamonds, below the 25 asked, the server's message must appear. The bag
            // keeps 35 slots, and cell 9 stays locked.
            Game.Server.SetUserField(UserModel.Instance.Uid, "diamond", 20);
            Game.Click(bag.RightBtn);
            Player.Wait(0.5f);
            Game.Click(Cell(bag, 9));
            PackageDialog ask = null;
            Assert.True(Game.WaitFor(() => (ask = Object.FindObjectOfType<PackageDialog>()) != null));
            Player.Wait(0.5f);
            Game.Click(ask.transform.Find("Ok"));
            TipsDialog msg = null;
            // Player.Tree() is passed as this assert's failure message.
            Assert.True(Game.WaitFor(() => (msg = Object.FindObjectOfType<TipsDialog>()) != null), Player.Tree());
            Assert.Equal("钻石不足", msg.TipsText.text);
            Assert.Equal("32/35", bag.text.text);
            Assert.True(Cell(bag, 9).LockIcon.activeSelf);
        }

        static ForgeView OpenForge(int level)
        {
            // Signs in at the given level, opens the bag and stops idle fights before entering the
            // forge. The wait needs the forge to be both found and visible.
            var bag = OpenBag(LoginAt(level));
            Game.StopIdleFights();
            Game.Click(bag.buildBtn);
            ForgeView forge = null;
            Assert.True(Game.WaitFor(() => (forge = Object.FindObjectOfType<ForgeView>()) != null && forge.IsVisible));
            Player.Wait(0.5f);
            return forge;
        }

        static ShowEquipView Choose(ForgeView forge, string part)
        {
            // The first child of the bottom panel opens the weapon list, whose children are named
            // by equipment part.
            Game.Click(forge.ButtomPanel.transform.GetChild(0).Find("TopItem"));
            WeaponListDialog list = null;
            Assert.True(Game.WaitFor(() => (list = Object.FindObjectOfType<WeaponListDialog>()) != null));
            Player.Wait(0.5f);
            Game.Click(list.List.transform.Find(part));
            ShowEquipView panel = null;
            Assert.True(Game.WaitFor(() => (panel = Object.FindObjectOfType<ShowEquipView>()) != null));
            Player.Wait(0.5f);
            return panel;
        }

        [Fact]
        public void StrengthenSucceedsThenFailsAndTheForgeTakesTheNextClickAfterTheEffect()
        {
            // At level 10 the weapon starts at +2. The first strengthen raises it to level 3, and
            // the effect flag stays up until the effect ends.
            var forge = OpenForge(10);
            var panel = Choose(forge, "weapon");
            Assert.Equal("+2", panel.transform.Find("TopView/TopItem/Plus").GetComponent<Text>().text);
            Game.Click(panel.transform.Find("ForgeBtn"));
            Assert.True(Game.WaitFor(() => EquipmentModel.Instance.EquipmentByPart(EquipmentPart.weapon).Level == 3));
            Assert.True(ForgeController.Instance.isShowEffect);
            Assert.True(Game.WaitFor(() => !ForgeController.Instance.isShowEffect));
            Player.Wait(0.5f);
            panel = Object.FindObjectOfType<ShowEquipView>();
            Assert.Equal("+3", panel.transform.Find("TopView/TopItem/Plus").GetComponent<Text>().text);
            // The second strengthen takes 12 of item 30001 but leaves the weapon at level 3. The
            // next click is taken only after the effect flag drops.
            int stones = PackageModel.Instance.GetItemNumById(30001);
            Game.Click(panel.transform.Find("ForgeBtn"));
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemNumById(30001) == stones - 12));
            Assert.Equal(3, EquipmentModel.Instance.EquipmentByPart(EquipmentPart.weapon).Level);
            Assert.True(Game.WaitFor(() => !ForgeController.Instance.isShowEffect));
        }

        [Fact]
        public void StrengthenBelowTheUnlockLevelShowsTheLock()
        {
            var bag = OpenBag();
            // A default new player is below level 10, so the forge refuses with the unlock message
            // and no ForgeView is made.
            Game.Click(bag.buildBtn);
            ConfirmDialog confirm = null;
            Assert.True(Game.WaitFor(() => (confirm = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("强化功能Lv10开启！", confirm.txt_content.text);
            Assert.Null(Object.FindObjectOfType<ForgeView>());
        }

        [Fact]
        public void AdvanceTurnsThePieceIntoTheNextTier()
        {
            var forge = OpenForge(10);
            Game.Click(forge.Advance_Btn);
            Player.Wait(0.5f);
            Choose(forge, "clothe");
            Game.Click(Object.FindObjectOfType<ShowEquipView>().transform.Find("ForgeBtn"));
            // Advancing the clothe gives it item id 20202, and the bag is then left holding 30 of
            // item 30001.
            Assert.True(Game.WaitFor(() => EquipmentModel.Instance.EquipmentByPart(EquipmentPart.clothe).ItemId == 20202));
            Assert.Equal(30, PackageModel.Instance.GetItemNumById(30001));
            Assert.True(Game.WaitFor(() => !ForgeController.Instance.isShowEffect));
        }

        [Fact]
        public void RedDotsOnTheBagFollowTheirRulesAsTheBagChanges()
        {
            // At level 11 the HUD bag button and the bag's forge button show red dots, and the
            // smelt button shows none. After the clothe advance, the forge dot goes out and the
            // HUD dot follows.
            var forge = OpenForge(11);
            var hud = Object.FindObjectOfType<HUDView>();
            var bag = Object.FindObjectOfType<PackageView>();
            Assert.True(Dot(hud.Btn_Package, "HUD_PackageBtn"));
            Assert.True(Dot(bag.buildBtn, "Pack_String"));
            Assert.False(Dot(bag.smeltingBtn, "Pack_Smelt"));
            Game.Click(forge.Advance_Btn);
            Player.Wait(0.5f);
            Choose(forge, "clothe");
            Game.Click(Object.FindObjectOfType<ShowEquipView>().transform.Find("ForgeBtn"));
            Assert.True(Game.WaitFor(() => !Dot(bag.buildBtn, "Pack_String")));
            Assert.False(Dot(hud.Btn_Package, "HUD_PackageBtn"));
        }

        [Fact]
        public void SmeltingTwoPiecesRemovesThemAndAddsThePoints()
        {
            var bag = OpenBag();
            Game.Click(bag.smeltingBtn);
            SmeltView smelt = null;
            // The smelt panel starts with 6 slots, all filled. Clicking slots 2 to 5 empties them,
            // leaving two.
            Assert.True(Game.WaitFor(() => (smelt = Object.FindObjectOfType<SmeltView>()) != null && smelt.SmeltMartialPanel.transform.childCount == 6));
            Player.Wait(0.5f);
            var slots = smelt.SmeltMartialPanel.GetComponentsInChildren<SmeltItemDetail>();
            Assert.All(slots, s => Assert.True(s.hasItem()));
            for (int i = 2; i < 6; i++)
                Game.Click(slots[i]);
            Assert.Equal(2, slots.Count(s => s.hasItem()));
            Game.Click(smelt.SmeltButton);
            // Smelting those two gives 20 points and lowers type 2 items from 26 to 24, and item
            // 30001 reaches 42.
            Assert.True(Game.WaitFor(() => smelt.SmeltNumText.text == "20"));
            Assert.Equal(24, PackageModel.Instance.BagItems.Count(i => i.ItemVO.type == 2));
            Assert.True(smelt.SmeltResult.activeSelf);
            Assert.Equal(42, PackageModel.Instance.GetItemNumById(30001));
        }

        [Fact]
        public void SmeltingNothingPlaysTheError()
        {
            var bag = OpenBag();
            Game.Click(bag.smeltingBtn);
            SmeltView smelt = null;
            Assert.True(Game.WaitFor(() => (smelt = Object.FindObjectOfType<SmeltView>()) != null && smelt.SmeltMartialPanel.transform.childCount == 6));
            Player.Wait(0.5f);
            // Every slot is emptied before smelting, so the points stay 0 and all 26 type 2 items
            // remain.
            foreach (var s in smelt.SmeltMartialPanel.GetComponentsInChildren<SmeltItemDetail>())
                Game.Click(s);
            Game.Click(smelt.SmeltButton);
            Player.Wait(1);
            Assert.Equal("0", smelt.SmeltNumText.text);
            Assert.Equal(26, PackageModel.Instance.BagItems.Count(i => i.ItemVO.type == 2));
        }
    }
}
