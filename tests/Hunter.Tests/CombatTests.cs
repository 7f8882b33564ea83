/*
 * Plays combat logs through CombatUIController and checks what the player would see. One test
 * feeds a fixed two-unit log and samples the live map every frame, tracking the wolf's HP changes,
 * the player's MP and buff, the death fade and the model swap on a second log. The other test
 * starts fights from the HUD's index button. It then checks that a fight's gold and stone awards
 * reach the user model, the gold label and the bag.
 */
using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Newtonsoft.Json;
using UnityEngine.StandIn;
using Xunit;

namespace Hunter.Tests
{
    public class CombatTests
    {
        /// <summary>
        /// The expected numbers trace through this log as the test asserts them. Wolf HP goes
        /// 300−120=180, then +20=200, then −250 to 0. The player's MP goes 100−30=70. Buff 101
        /// appears after the sid 21 round and is gone after the sid 22 round.
        /// </summary>
        const string Log = @"{""win"":1,""playerList"":[
{""pid"":""p_1"",""name"":""me"",""camp"":1,""hp"":500,""mhp"":500,""mp"":100,""lv"":1,""type"":""man""},
{""pid"":""m_1"",""name"":""wolf"",""camp"":2,""hp"":300,""mhp"":300,""mp"":0,""lv"":1,""type"":""wolf""}],
""rounds"":[
{""sid"":1,""from"":{""id"":""p_1""},""to"":[{""id"":""m_1"",""effect"":[{""sid"":11,""from"":{""id"":""m_1""},""val"":-120}]}]},
{""sid"":21,""from"":{""id"":""p_1""},""val"":101},
{""sid"":1,""from"":{""id"":""m_1""},""to"":[{""id"":""m_1"",""effect"":[{""sid"":11,""from"":{""id"":""m_1""},""val"":20}]},{""id"":""p_1"",""effect"":[{""sid"":13,""from"":{""id"":""p_1""},""val"":-30}]}]},
{""sid"":22,""from"":{""id"":""p_1"",""val"":101},""val"":101},
{""sid"":1,""from"":{""id"":""p_1""},""to"":[{""id"":""m_1"",""effect"":[{""sid"":12,""from"":{""id"":""m_1""},""val"":-250}]}]}]}";

        [Fact]
        public void LogPlaysToItsEnd()
        {
            Game.Login();
            var combat = CombatUIController.Instance;
            var log = JsonConvert.DeserializeObject<CombatLog>(Log);
            // won stays null until the coroutine's end callback runs, which is what ends the
            // polling loop below.
            bool? won = null;
            M6Main.Instance.StartCoroutine(combat.GiveVipSenceData(log, () => won = log.IsWin));
            // While the log is still playing, the special-combat flag must be off.
            Assert.False(combat.CanCombatSpecial);
            var hps = new List<int>();
            bool buffSeen = false;
            Unit wolf = null, me = null;
            Assert.True(Game.WaitFor(() =>
            {
                wolf = combat.LogPlayer.Map.GetUnitById("m_1");
                me = combat.LogPlayer.Map.GetUnitById("p_1");
                // A new HP is recorded only when it differs from the last one, so hps holds the
                // sequence of distinct values rather than one entry per frame.
                if (wolf != null && (hps.Count == 0 || hps[hps.Count - 1] != wolf.Properties.Hp)) hps.Add(wolf.Properties.Hp);
                // The buff is checked on every frame, because it exists only between two rounds
                // and is gone by the end.
                buffSeen |= me != null && me.Buffs.Items.Any(b => b.Id == 101);
                return won != null;
            }));
            Assert.True(won);
            Assert.Equal(new[] { 180, 200, 0 }, hps);
            Assert.Equal(70, me.Properties.Mp);
            Assert.True(buffSeen);
            Assert.Empty(me.Buffs.Items);
            Assert.False(wolf.Properties.IsAlive);
            // Once dead, the wolf's fade effect must reach full within three seconds.
            Assert.True(Game.WaitFor(() => wolf.Effect.Fade >= 1f, 3));
            Assert.True(combat.CanCombatSpecial);
            // The old model roots are kept so the replay can be shown to destroy them.
            UnityEngine.GameObject model = me.Model.Root, wolfModel = wolf.Model.Root;
            // Changing the player's type from man to woman forces a different model to be built on
            // replay.
            M6Main.Instance.StartCoroutine(combat.GiveVipSenceData(JsonConvert.DeserializeObject<CombatLog>(Log.Replace("\"man\"", "\"woman\"")), null));
            // Unity's overloaded equality makes a destroyed object compare equal to null. Both old
            // roots must be gone, and the same unit must carry a new root.
            Assert.True(Game.WaitFor(() => model == null && wolfModel == null && me.Model.Root != null));
        }

        [Fact]
        public void CombatScreenPlaysFightsAndAddsAwards()
        {
            var hud = Game.Login();
            var bag = Singleton<PackageModel>.Instance;
            // The start-of-game data gives stones (item 30001), and the baseline is taken only
            // after they have arrived.
            Assert.True(Game.WaitFor(() => bag.GetItemNumById(30001) > 0));
            int stones = bag.GetItemNumById(30001);
            Game.Click(hud.Btn_Index);
            Assert.True(Game.WaitFor(() => CombatUIController.Instance.IsShowingCombat));
            var user = Singleton<UserModel>.Instance;
            // The first fight log can take up to 15 seconds to appear.
            Assert.True(Game.WaitFor(() => CombatUIController.Instance.LastLog != null, 15));
            int gold = CombatUIController.Instance.LastLog.award.gold;
            // The assertion expects gold to equal a starting 1000 plus this log's gold award.
            Assert.True(Game.WaitFor(() => user.Gold == 1000 + gold));
            Assert.Equal(user.Gold.ToString(), hud.Txt_Gold.text);
            // One more stone, from a fight award, must land in the bag.
            Assert.True(Game.WaitFor(() => bag.GetItemNumById(30001) == stones + 1, 15));
        }
    }
}
