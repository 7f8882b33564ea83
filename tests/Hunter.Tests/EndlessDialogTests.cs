using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Adventure;
using Xunit;

namespace Hunter.Tests
{
    public class EndlessDialogTests
    {
        [Fact]
        public void EndlessWinAndLossDialogsShowTheStagesTheyArePassed()
        {
            Game.Login();
            var third = Singleton<StaticHttpData>.Instance.GetEndless(3);
            var win = TowerWinDialog.Create(third);
            Assert.Contains("累积获得经验：<color=#4FDD09>600</color>", win.Txt_Endless.text);
            Assert.Contains("累积获得金钱：<color=#4FDD09>1200</color>", win.Txt_Endless.text);
            var loss = TowerLosDialog.Create(third);
            Assert.StartsWith("惜败与名人堂第3名", loss.Txt_Name.text);
            Assert.Contains("300 EXP", loss.Txt_Damage.text);
        }
    }
}
