/*
 * Checks three rule limits: a unit's budget of ten spell levels, random gain and identify running
 * out, and the make-up of a foe's random build. Cunit is tested on its own instance, while
 * MagicSet and CunitFactory keep static state that the tests reset themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace status10.Tests
{
    public class BookRulesTest
    {
        [Fact]
        public void ThePointBudgetStopsAtItsTwoEdges()
        {
            var unit = new Cunit("あなた", new List<Chavemagic>(), 0);
            // Lowering a spell the unit never learned does nothing, so the list stays empty.
            unit.Magic_LevelDown("術撃");
            Assert.Empty(unit.Magic());
            // Of eleven raises, seven go to 術撃 and four to 毒矢, but only three of the 毒矢 raises
            // take, because 7 + 3 already fills the ten-level budget.
            for (int i = 0; i < 11; i++) unit.Magic_LevelUp(i < 7 ? "術撃" : "毒矢");
            Assert.Equal(7, unit.Magic("術撃"));
            Assert.Equal(3, unit.Magic("毒矢"));

            // Four lowerings of a level-3 spell stop at 0, and the spell then leaves the list, so
            // only 術撃 remains.
            for (int i = 0; i < 4; i++) unit.Magic_LevelDown("毒矢");
            Assert.Equal(0, unit.Magic("毒矢"));
            Assert.Single(unit.Magic());
            unit.Magic_Clear();
            Assert.Empty(unit.Magic());
            // Every point came back: ten new levels fit again, and no eleventh.
            for (int i = 0; i < 11; i++) unit.Magic_LevelUp("術撃");
            Assert.Equal(10, unit.Magic("術撃"));
        }

        [Fact]
        public void RandomGainAndIdentifyStopWhenNothingIsLeft()
        {
            var gained = new HashSet<string>();
            // There is one gain per spell in DATA.magic, and the sorted set must equal all the
            // keys, so each call returned a different spell and never an empty string.
            for (int i = 0; i < DATA.magic.Count; i++)
            {
                gained.Add(MagicSet.RandomGain());
                MagicSet.RandomIdentify();
            }
            Assert.Equal(DATA.magic.Keys.OrderBy(k => k), gained.OrderBy(k => k));
            Assert.All(DATA.magic.Keys, k => Assert.True(MagicSet.Identify(k)));
            // Once every spell is gained, RandomGain returns "", and RandomIdentify must still
            // return without throwing.
            Assert.Equal("", MagicSet.RandomGain());
            MagicSet.RandomIdentify();

            // Reset, run with a fresh flow log, forgets the gains, so 術撃 no longer counts as
            // gained.
            MagicSet.flowLog = new CFlowLog();
            MagicSet.Reset();
            Assert.False(MagicSet.Gain("術撃"));
        }

        [Fact]
        public void AFoesRandomBuildSpendsTenPointsAttackFirst()
        {
            var factory = new CunitFactory();
            for (int n = 0; n < 300; n++)
            {
                // Foes take the IDs 1 to 30, after the player's 0.
                if (n % 30 == 0)
                {
                    CunitFactory.Reset();
                    factory.playermake();
                }
                List<Chavemagic> magic = factory.make().Magic();
                // Each foe spends exactly ten levels, and its first spell has the 攻撃 attribute.
                Assert.Equal(10, magic.Sum(m => m.Level()));
                Assert.Equal("攻撃", DATA.magic[magic[0].Name()]["属性"]);
                Assert.Equal(magic.Count, magic.Select(m => m.Name()).Distinct().Count());
                // No spell appears twice, and each level lies between 1 and that spell's 最大LV.
                Assert.All(magic, m => Assert.InRange(m.Level(), 1, int.Parse(DATA.magic[m.Name()]["最大LV"])));
            }
        }
    }
}
