/*
 * Drives whole games through Game.Run: each command script clicks, waits and prints frames with
 * `show`, and the tests look for the printed lines, which give a string's position, colour and
 * text or an image's position, file and cell. The Scenes methods run at a "call" line inside the
 * running game and change its static state (foe 1's spells and HP, the player's spells, the kill
 * count and Growth's round robins) so that a fight ends a known way. PrintFoe and HandOnGrowth
 * print what the screen does not show. A click queues a released, a pressed and a released frame,
 * so a following "wait 1" adds one more frame and the game has drawn the click's result before
 * `show` prints it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace status10.Tests
{
    static partial class Scenes
    {
        // Foe 1 only heals itself, and the player holds 術撃 3: the player wins every time.
        public static void WeakFoe()
        {
            UnitSet.UnitByID(1).MagicSet(new List<Chavemagic> { new Chavemagic("速癒", 1) });
            for (int i = 0; i < 3; i++) UnitSet.PlayerMagic_LevelUp("術撃");
        }

        // Neither side can win in 1000 frames.
        public static void StrongFoe()
        {
            // Foe 1 keeps no spells but gets 5000 HP, against a player whose 術撃 is raised once;
            // ALossOrDrawStartsANewRoundOfTheSameDifficulty expects the round to start again after
            // this fight.
            UnitSet.UnitByID(1).MagicSet(new List<Chavemagic>());
            UnitSet.UnitByID(1).hp = 5000;
            UnitSet.PlayerMagic_LevelUp("術撃");
        }

        public static void LastFoe()
        {
            WeakFoe();
            // A kill count of 29 makes the next win the thirtieth, which
            // TheThirtiethWinShowsTheEndingAndRecordsTheClear expects to bring the ending.
            UnitSet.kill_number = 29;
        }

        public static void PrintFoe()
        {
            // Console.Out is the StringWriter whose text Game.Run returns, so this line lands
            // among the printed frames where the test can find it.
            Console.WriteLine("foe live " + UnitSet.UnitByID(1).live);
        }

        // Foe 1 alone lives, with a round robin of two variants against one foe.
        public static void GrowthRoundRobin()
        {
            // Foe 1's spell list is emptied before the clones are made; strong then gets 術撃 10,
            // while the other player variant and the enemy variant are cloned from the bare foe.
            var factory = new CunitFactory();
            Cunit foe = UnitSet.UnitByID(1);
            foe.MagicSet(new List<Chavemagic>());
            Cunit strong = factory.clonemake(foe);
            strong.MagicSet(new List<Chavemagic> { new Chavemagic("術撃", 10) });
            Growth.Set();
            Growth.units.Add(new List<UnitRoundRobin> { new UnitRoundRobin(factory.clonemake(foe)), new UnitRoundRobin(strong) });
            Growth.enemies.Add(new EnemyRoundRobin(factory.clonemake(foe), 1));
            for (int id = 2; id <= 30; id++) UnitSet.UnitByID(id).live = false;
        }

        public static void HandOnGrowth()
        {
            // Prints the win_point of each variant in the first group in the order they were
            // added, so "win points 0 1" means the bare clone has 0 and strong has 1.
            Console.WriteLine("win points " + string.Join(" ", Growth.units[0].Select(u => u.win_point)));
            // EnemyGrowth runs after the print; the test then expects foe 1's spec to list 術撃10,
            // the spell of the variant that won.
            UnitSet.EnemyGrowth();
            Console.WriteLine("foe " + UnitSet.UnitByID(1).SpecString());
        }
    }

    public class BattleTest
    {
        /// <summary>
        /// Starts with the click at 100 60 used by most games here, applies WeakFoe at that point
        /// of the game, then clicks the foe at 420 20, where hovering shows its status.
        /// </summary>
        const string Foresee = "click 100 60\ncall WeakFoe\nclick 420 20\n";
        // Foresight, 喰らう, the fight, and a click that leaves its result.
        const string Eat = Foresee + "click 300 300\nclick 614 374\nclick 300 300\n";

        [Fact]
        public void ForesightShowsBothSidesTheResultAndTheFullLog()
        {
            string game = Game.Run(Foresee + "wait 1\nshow\nclick 300 300\nwait 1\nshow\nclick 614 224\nwait 1\nshow\nclick 592 412\nwait 1\nshow\nrclick 300 300\nclick 614 274\nwait 1\nshow\n");
            Assert.Contains("0 20 #FFFFFF 「あなた」", game);
            Assert.Contains("300 20 #FFFFFF 「骸骨」", game);
            Assert.Contains("0 238 #80FF00 自HP　最大：1000　総フレーム数：", game);
            Assert.Contains("350 212 #FFFFFF ----勝利。", game);
            Assert.Contains("350 200 #FFFFFF （あなたは考察を打ち切った）", game);
            Assert.Contains("590 250 ./graph/button.png 3,0", game);
            Assert.Contains("590 350 ./graph/button.png 4,0", game);
            // The log: the spells on the left, the fight from its start, and its page buttons.
            Assert.Matches(@"(?m)^10 14 #\w{6} \S\S$", game);
            Assert.Contains("350 10 #FFFFFF あなたは", game);
            Assert.Contains("580 400 ./graph/arrow.png 1,0", game);
            Assert.Contains("320 400 ./graph/arrow.png 0,0", game);
            // 戻る goes back to the game screen, where the foe still lives.
            Assert.EndsWith("400 200 #80FF80 獲得済の魔法\n400 212 #FFFFFF 術撃\n", game);
        }

        [Fact]
        public void EatingAFoeWinsItsReward()
        {
            string game = Game.Run(Eat + "click 614 224\nwait 1\nshow\nrclick 300 300\nclick 300 300\nshow\nmove 300 300\nwait 1\nshow\nmove 467 20\nwait 1\nshow\ncall PrintFoe\n");
            // The foe's spell that was used is identified.
            Assert.Matches(@"(?m)^\d+ \d+ #FFFFFF \(鑑別\)\S\Sは速癒。", game);
            Assert.Contains("220 220 #FFFFFF あなたは死に打ち克った。", game);
            Assert.Contains("220 270 #FFFFFF 8の魔力を得ることができる。", game);
            Assert.Contains("280 20 #FFFFFF 魔力：48", game);
            Assert.Contains("450 220 #FFFFFF HP：1050", game);
            Assert.Contains("foe live False", game);
        }

        [Fact]
        public void ALossOrDrawStartsANewRoundOfTheSameDifficulty()
        {
            // 100 180 starts the game another way; StrongFoe's fight then ends without a win, and
            // the test expects 魔力 20, 呪書残り 10 and HP 1000 with no title screen.
            string game = Game.Run("click 100 180\ncall StrongFoe\nclick 420 20\nclick 300 300\nclick 614 374\nclick 300 300\nclick 300 300\nmove 420 20\nwait 1\nshow\n");
            Assert.Contains("280 20 #FFFFFF 魔力：20", game);
            Assert.Contains("180 20 #FFFFFF 呪書残り：10", game);
            Assert.Contains("450 220 #FFFFFF HP：1000", game);
            Assert.DoesNotContain("title.png", game);
        }

        [Fact]
        public void ABeatenFoeReplaysWithoutReward()
        {
            // After the foe has been eaten, it is clicked at 420 20 and fought again; 魔力 stays at
            // 48 and never shows 56, which is 48 plus the reward of 8 seen in
            // EatingAFoeWinsItsReward.
            string game = Game.Run(Eat + "click 300 300\nmove 300 300\nwait 1\nclick 420 20\nwait 1\nshow\nclick 300 300\nwait 1\nshow\nclick 300 300\nmove 300 300\nwait 1\nshow\n");
            Assert.Contains("300 20 #FFFFFF 「骸骨」", game);
            Assert.Contains("350 200 #FFFFFF ----勝利。", game);
            Assert.Contains("280 20 #FFFFFF 魔力：48", game);
            Assert.DoesNotContain("魔力：56", game);
        }

        [Fact]
        public void TheFoesGrowWithTheBackgroundRoundRobin()
        {
            // wait 3 runs three frames before HandOnGrowth, giving the background round robin time
            // to score; the strong variant is expected to win once.
            string game = Game.Run("click 100 60\ncall GrowthRoundRobin\nwait 3\ncall HandOnGrowth\n");
            Assert.Contains("win points 0 1", game);
            Assert.Contains("foe 骸骨　術撃10 ", game);
        }

        [Fact]
        public void TheThirtiethWinShowsTheEndingAndRecordsTheClear()
        {
            // Ten frames are shown one at a time, so the ending text is caught whichever of them
            // draws it.
            string game = Game.Run("click 100 180\ncall LastFoe\nclick 420 20\nclick 300 300\nclick 614 374\nclick 300 300\nclick 300 300\n" + string.Concat(Enumerable.Repeat("wait 1\nshow\n", 10)));
            Assert.Contains("220 210 #FFFFFF おめでとうございます、マイキャスター。", game);
            Assert.Contains("220 270 #FFFFFF 不死者の肉は大いなる御馳走なのでございます。", game);
            Assert.Contains("220 240 #FFFFFF エンドコードは「09U9」だよ。", game);
            // Passing Game.Dir runs in the first run's folder without deleting it, so what that
            // run saved there shows on the title screen: star.png at 10 170 and title button cell
            // 3.
            string title = Game.Run("show\n", Game.Dir);
            Assert.Contains("10 170 ./graph/star.png 0,0", title);
            Assert.Contains("./graph/titlebutton.png 3,0", title);
        }
    }
}
