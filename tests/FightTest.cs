using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace status10.Tests
{
    /// <summary>
    /// The fight rules, through CBattleUnit and CBattleMagic as CBattle builds them from a Cunit and
    /// its Chavemagic, and through CBattle itself where the frame loop decides.
    /// </summary>
    public class FightTest
    {
        BattleDrawer drawer = new BattleDrawer();
        List<CBattleUnit> field = new List<CBattleUnit>();

        // A spell is written as its name and level: "術撃2".
        static Cunit Caster(double hp, params string[] spells)
        {
            var magic = spells.Select(s => new Chavemagic(s.Substring(0, 2), int.Parse(s.Substring(2)))).ToList();
            var unit = new Cunit("骸骨", magic, 1);
            unit.hp = hp;
            return unit;
        }

        CBattleUnit Unit(int jinei, params string[] spells)
        {
            var unit = new CBattleUnit(Caster(1000, spells), jinei, 0, drawer, true);
            field.Add(unit);
            return unit;
        }

        static CBattleMagic Spell(CBattleUnit unit, string name)
        {
            return unit.Magic().First(m => m.name == name);
        }

        // Casts the caster's spell and returns the HP that the target lost.
        double Hit(CBattleUnit me, string spell, CBattleUnit target)
        {
            double before = target.hp;
            Spell(me, spell).Use(me, field);
            return before - target.hp;
        }

        // How many ticks the spell needs before it is cast, up to 100.
        int TicksToCast(CBattleUnit me, string spell)
        {
            for (int tick = 1; tick <= 100; tick++)
                if (Spell(me, spell).Activate(me, field)) return tick;
            return 0;
        }

        // A fight that is not drawn gives up with 2 after 16.5 ms, which a busy machine can reach,
        // so a 2 is fought again before it counts.
        static int Fight(Cunit me, Cunit you)
        {
            int result = 2;
            for (int i = 0; i < 5 && result == 2; i++)
                result = new CBattle("").Exec(me, you, false, false);
            return result;
        }

        // A fight that is not drawn gives up after 16.5 ms, so the code is compiled before the tests.
        static FightTest()
        {
            Fight(Caster(1000, "術撃10", "静寂1", "復活1"), Caster(1000, "呪殺1"));
        }

        [Fact]
        public void DamageRules()
        {
            CBattleUnit me = Unit(0, "術撃2", "光弾2");
            CBattleUnit you = Unit(1, "障壁2");
            me.AddStack("倍加", 1);
            Assert.Equal(60 - 12, Hit(me, "術撃", you));    // 倍加 doubles, 障壁 2 cuts 20 %
            Assert.Equal(0, me.Stack("倍加"));
            you.AddStack("軽減", 10);
            Assert.Equal(20 - 4, Hit(me, "術撃", you));
            you.AddStack("石化", 1);
            Assert.Equal(1, Hit(me, "術撃", you));
            you.AddStack("無効", 1);
            you.AddStack("盾", 2);
            Assert.Equal(0, Hit(me, "術撃", you));
            Assert.Equal(2, you.Stack("盾"));
            Assert.Equal(1, Hit(me, "術撃", you));    // 盾 quarters the 1 of 石化, rounded up
            // 光弾 passes 軽減, 障壁, 石化, 無効 and 盾; so does any attack under 貫通.
            you.AddStack("無効", 1);
            Assert.Equal(16, Hit(me, "光弾", you));
            CBattleUnit piercer = Unit(0, "術撃2", "貫通1");
            field.Remove(me);
            Assert.Equal(30, Hit(piercer, "術撃", you));
            Assert.Equal(1, you.Stack("無効"));
        }

        [Fact]
        public void StacksOnTheCasterAndTheTarget()
        {
            CBattleUnit me = Unit(0, "術撃2", "毒矢1");
            CBattleUnit you = Unit(1);
            me.AddStack("毒", 3);
            Assert.Equal(30, Hit(me, "術撃", you));
            Assert.Equal(997, me.hp);
            Hit(me, "毒矢", you);
            Assert.Equal(1, you.Stack("毒"));
            you.AddStack("電撃", 4);
            Assert.Equal(34, Hit(me, "術撃", you));

            // 魅了 turns a cast on the foe back on the caster, once.
            me.AddStack("魅了", 1);
            Assert.Equal(0, Hit(me, "術撃", you));
            Assert.Equal(1000 - 4 * 3 - 30, me.hp);
            Assert.Equal(0, me.Stack("魅了"));

            // 反射 bounces the hit, a stack a bounce, until it reaches a side without one.
            me.AddStack("反射", 1);
            you.AddStack("反射", 2);
            double mine = me.hp;
            Assert.Equal(0, Hit(me, "術撃", you));
            Assert.Equal(33, mine - me.hp);
            Assert.Equal(0, me.Stack("反射") + you.Stack("反射"));
        }

        [Fact]
        public void StacksThatStopCasting()
        {
            CBattleUnit me = Unit(0, "術撃10");
            CBattleUnit you = Unit(1, "術撃1");
            Assert.Equal(10, TicksToCast(me, "術撃"));
            // 麻痺 and 睡眠 hold the timer while they wear off a tick at a time.
            me.AddStack("麻痺", 3);
            me.AddStack("睡眠", 2);
            Assert.Equal(15, TicksToCast(me, "術撃"));
            // 凍結 and 石化 hold it until a hit breaks the ice; 石化 does not break.
            me.AddStack("凍結", 1);
            Assert.Equal(0, TicksToCast(me, "術撃"));
            Hit(you, "術撃", me);
            Assert.Equal(0, me.Stack("凍結"));
            me.AddStack("石化", 1);
            Hit(you, "術撃", me);
            Assert.Equal(0, TicksToCast(me, "術撃"));
        }

        [Fact]
        public void StacksThatTheFrameLoopResolves()
        {
            // 火傷 burns every 20 frames: 火炎 1 alone hits for only 130 in 1000 frames.
            Assert.Equal(1, Fight(Caster(1000, "火炎1"), Caster(1000)));
            // 窒息 kills at 10 stacks, whatever the HP.
            Assert.Equal(1, Fight(Caster(1000, "窒息10"), Caster(100000)));
            // Both sides curse each other in frame 850; 復活 alone keeps one of them alive.
            Assert.Equal(3, Fight(Caster(1000, "呪殺1"), Caster(1000, "呪殺1")));
            Assert.Equal(1, Fight(Caster(1000, "呪殺1", "復活1"), Caster(1000, "呪殺1")));
        }

        [Fact]
        public void StartupSpells()
        {
            CBattleUnit me = Unit(0, "硬化2", "狙撃1", "召壁1", "解呪9");
            CBattleUnit you = Unit(1, "毒矢1");
            foreach (CBattleMagic m in me.Magic().ToList()) m.StartUp(me, field);
            Assert.Equal(20 + 5, me.Stack("軽減"));
            Assert.True(Spell(me, "硬化").nowait);
            Assert.False(Spell(me, "狙撃").nowait);
            // The wall stands in front and takes the hits.
            Hit(you, "毒矢", me);
            CBattleUnit wall = field.Single(u => u.name == "壁");
            Assert.Equal(50 - 5, wall.hp);
            Assert.Equal(1, wall.Stack("毒"));
            // Behind it, 解呪 with a wait of 1 lasts and refuses harmful stacks; 軽減 takes the 5.
            wall.live = false;
            Hit(you, "毒矢", me);
            Assert.True(me.Enchant("解呪"));
            Assert.Equal(0, me.Stack("毒"));
            Assert.Equal(1000, me.hp);
        }

        [Fact]
        public void LastingSpells()
        {
            CBattleUnit me = Unit(0, "術撃2", "攻性2", "吸収1");
            CBattleUnit you = Unit(1, "弱体1");
            me.hp = 900;
            // 攻性 and 弱体 hold from the start; 吸収 only once it has been cast.
            Assert.Equal(30 + 10 - 15, Hit(me, "術撃", you));
            Assert.Equal(900, me.hp);
            Hit(me, "吸収", you);
            Assert.True(me.Enchant("吸収"));
            Hit(me, "術撃", you);
            Assert.Equal(902, me.hp);
        }

        [Fact]
        public void SilenceEndsAndEveryFightStartsUnsilenced()
        {
            // 静寂 silences both sides for 500 frames from frame 75; 術撃 10 then needs 13 more hits.
            Assert.Equal(1, Fight(Caster(1000, "静寂5", "術撃10"), Caster(3000)));
            // 術撃 2 needs 612 frames, so a silence left from before would end in a draw.
            CBattleMagic.SilenceCount = 500;
            CBattleMagic.Silenceuse = true;
            Assert.Equal(1, Fight(Caster(1000, "術撃2"), Caster(1000)));
        }

        [Fact]
        public void SummonsStopAtFifteenButTheDragon()
        {
            CBattleUnit me = Unit(0, "召霊1", "召竜1");
            Unit(1);
            for (int i = 0; i < 20; i++) Spell(me, "召霊").Use(me, field);
            Assert.Equal(15, field.Count(u => u.jinei == 0 && u.live));
            Spell(me, "召竜").Use(me, field);
            Assert.Equal(16, field.Count(u => u.jinei == 0 && u.live));
        }

        [Fact]
        public void ForesightCountsOnlyIdentifiedSpells()
        {
            MagicSet.flowLog = new CFlowLog();
            MagicSet.Reset();
            MagicSet.DoIdentify("術撃");
            var unit = new CBattleUnit(Caster(1000, "術撃1", "毒矢1"), 0, 0, drawer, true, true);
            Assert.True(unit.Magic("術撃"));
            Assert.False(unit.Magic("毒矢"));
            Assert.False(Spell(unit, "毒矢").canuse);
        }

        [Fact]
        public void WhoWins()
        {
            Assert.Equal(3, Fight(Caster(1000), Caster(1000)));
            // At the time-out, the side that alone holds 呪殺 wins.
            Assert.Equal(1, Fight(Caster(1000, "呪殺1"), Caster(1000, "復活2")));
            Assert.Equal(2, Fight(Caster(1000, "復活2"), Caster(1000, "呪殺1")));
            Assert.Equal(1, Fight(Caster(1000, "術撃10"), Caster(1000)));
        }
    }
}
