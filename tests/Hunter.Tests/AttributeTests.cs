// Issues 12 and 13: attributes, equipment, artifacts, the god head and the skills screen, played through the HUD.
using System.Linq;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Martial;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.Martial;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Hunter.Tests
{
    public class AttributeTests
    {
        /// <summary>Changes the player's fields on the server and reloads them into the client.</summary>
        static void SetUser(string key, JToken value)
        {
            Game.Server.SetUserField(UserModel.Instance.Uid, key, value);
            UserModel.Instance.RequestUserInfo();
            Player.Wait(1);
        }

        static T Open<T>(Button btn) where T : Component
        {
            Player.Wait(0.5f);
            Game.Click(btn);
            T view = null;
            Assert.True(Game.WaitFor(() => (view = Object.FindObjectOfType<T>()) != null && view.gameObject.activeInHierarchy));
            Player.Wait(0.5f);
            return view;
        }

        static string Text(Component view, string path) { return view.transform.FindChild(path).GetComponent<Text>().text; }

        static void Click(Component view, string path) { Game.Click(view.transform.FindChild(path)); Player.Wait(1); }

        [Fact]
        public void MyAttributesShowTheServersValues()
        {
            HUDView hud = Game.Login();
            Game.Server.SetUserField(UserModel.Instance.Uid, "hp", 4321);
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Assert.Equal(hud.Txt_Name.text, Text(view, "Name"));
            Assert.Equal("Lv.1", Text(view, "Level"));
            Assert.StartsWith("生命4321 ", Text(view, "Stats"));
            Assert.Equal("未装备", Text(view, "Equips/helmet/Name"));
        }

        [Fact]
        public void WearingAChosenPieceShowsItWorn()
        {
            HUDView hud = Game.Login();
            PackageModel.Instance.GetBag();
            Assert.True(Game.WaitFor(() => PackageModel.Instance.GetItemByItemId(20101) != null));
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Equips/helmet");
            var item = Object.FindObjectOfType<Galletor.Hunter.View.Equipment.EquipmentDialog>().Tf_Grid.GetComponentsInChildren<Galletor.Hunter.View.Equipment.EquipmentDialogItem>().Single(i => i.Go_Recommend.activeSelf);
            item.name = "Recommended";
            Game.Click(item.Btn_Select);
            Assert.True(Game.WaitFor(() => Text(view, "Equips/helmet/Name").StartsWith("青铜头盔")));
            Assert.Null(PackageModel.Instance.GetItemByItemId(20101));
        }

        [Fact]
        public void AnArtifactAdvanceToTheNextTierShowsItsDialog()
        {
            HUDView hud = Game.Login();
            SetUser("mount", 1001);
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/mount");
            var artifact = Open<ArtifactView>(view.Btn_Advance);
            artifact.Toggle_AutoBuy.isOn = true;
            for (int i = 0; i < 60 && Object.FindObjectOfType<ArtifactAdvanceDialog>() == null; i++)
                Click(artifact, "Btn_Advance");
            var dialog = Object.FindObjectOfType<ArtifactAdvanceDialog>();
            Assert.NotNull(dialog);
            Assert.Equal("坐骑2阶 Lv.2", dialog.Txt_Name.text);
            Assert.True(Game.WaitFor(() => Text(view, "Artifact/Name") == "坐骑2阶"));
        }

        static GodHeadView OpenGodHead(HUDView hud)
        {
            var view = Open<AttributeView>(hud.Btn_Attribut);
            Click(view, "Tabs/godhead");
            Click(view, "GodHead/UnlockBtn");
            Assert.True(Game.WaitFor(() => Text(view, "GodHead/Level") == "Lv.1"));
            return Open<GodHeadView>(view.transform.FindChild("GodHead/EnterBtn").GetComponent<Button>());
        }

        [Fact]
        public void AShortStarUpOpensTheBuyDialogAndSendsNothing()
        {
            var god = OpenGodHead(Game.Login());
            Game.Click(god.Btn_StarUp);
            Assert.True(Game.WaitFor(() => Object.FindObjectOfType<AttrBuyItemDialog>() != null));
            Assert.Contains("神将升星石×1", Object.FindObjectOfType<AttrBuyItemDialog>().Txt_Content.text);
            Player.Wait(1);
            Assert.Equal("0/100", god.Txt_Progress.text);
            Assert.Equal(0, GodHeadController.Instance.GodHead.godHood.exp);
        }

        [Fact]
        public void AStarUpAddsProgress()
        {
            var god = OpenGodHead(Game.Login());
            god.Toggle_AutoBuy.isOn = true;
            Game.Click(god.Btn_StarUp);
            Assert.True(Game.WaitFor(() => god.Txt_Progress.text == "10/100"));
            Assert.Equal(10, GodHeadController.Instance.GodHead.godHood.exp);
        }

        [Fact]
        public void SkillPointsCatchUpByTheTimePassed()
        {
            HUDView hud = Game.Login();
            Game.Server.SetUserField(UserModel.Instance.Uid, "spoints", 3);
            SetUser("spoints_ct", TimeManager.NowServer - 650);
            var view = Open<MartialView>(hud.Btn_Martial);
            var detail = view.GetComponentInChildren<MartialDetail>();
            Assert.Equal("技能点：5/20", Text(detail, "Points"));
            Assert.Matches(@"^04:(0\d|10)后恢复1点$", Text(detail, "Recover"));
        }

        [Fact]
        public void ASlotClickInEachStateShowsItsPanel()
        {
            HUDView hud = Game.Login();
            var detail = Open<MartialView>(hud.Btn_Martial).GetComponentInChildren<MartialDetail>();
            Click(detail, "Slots/Slot1");
            Assert.True(detail.transform.FindChild("MartialList").gameObject.activeSelf);
            Click(detail, "MartialList/Grid/2001");
            Assert.Equal(3, detail.transform.FindChild("MartialList/Grid/2001").GetComponent<MartialItem>().ItemState);
            Assert.Empty(UserModel.Instance.Skills);
            Click(detail, "MartialList/Grid/1001");
            Assert.True(Game.WaitFor(() => UserModel.Instance.Skills.SequenceEqual(new[] { 1001 })));
            Assert.Equal("Lv.1", Text(detail, "Slots/Slot1/Level"));
            Click(detail, "Slots/Slot1");
            Assert.True(detail.transform.FindChild("MartialState").gameObject.activeSelf);
            Assert.Equal("烈焰斩", Text(detail, "MartialState/Name"));
        }

        [Fact]
        public void ALockedTabShowsItsMessage()
        {
            HUDView hud = Game.Login();
            var view = Open<MartialView>(hud.Btn_Martial);
            Game.Click(view.UnderstandBtn);
            ConfirmDialog dialog = null;
            Assert.True(Game.WaitFor(() => (dialog = Object.FindObjectOfType<ConfirmDialog>()) != null));
            Assert.Equal("神祭功能Lv40开启！", dialog.txt_content.text);
            Assert.False(view.transform.FindChild("bottom/GodBody").gameObject.activeSelf);
        }
    }
}
