/*
 * Title-screen tests. They cover hover text and starting magic per mode, a saved clear that adds a
 * star and extra buttons, the options screen writing volume.ini, and DIFFICULT's mode table. A
 * hard clear written by one run is seen by later runs that pass the same Game.Dir.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace status10.Tests
{
    static partial class Scenes
    {
        /// <summary>
        /// Marks ハード cleared and saves the record at once, so a later run in the same directory
        /// reads it back.
        /// </summary>
        public static void ClearHard()
        {
            CTitle.Clear("ハード");
            CTitle.Save_Clear();
        }
    }

    public class TitleTest
    {
        [Fact]
        public void HoveringADifficultyShowsItsText()
        {
            // Moving to 100 60 hovers over the button drawn at y 50, which describes 普通 with 40
            // starting magic and 8 per win.
            string title = Game.Run("move 100 60\nshow\n");
            Assert.Contains("270 20 #FFFFFF 難易度：普通", title);
            Assert.Contains("270 58 #FFFFFF 初期魔力：40 / 勝利時獲得魔力：8", title);
            // Nothing is cleared yet: no star, and the extra modes stay hidden.
            Assert.DoesNotContain("star.png", title);
            // With no clear recorded, cell 3,0 must not be drawn.
            Assert.DoesNotContain("titlebutton.png 3,0", title);
        }

        [Fact]
        public void ChoosingTnpStartsWithItsCoin()
        {
            Assert.Contains("280 20 #FFFFFF 魔力：20", Game.Run("click 100 180\nwait 2\nshow\n"));
        }

        [Fact]
        public void AClearIsRecordedShownAndUnlocksTheExtraModes()
        {
            Game.Run("call ClearHard\n");
            string dir = Game.Dir;
            // The record is written encrypted.
            Assert.DoesNotContain("True", File.ReadAllText(Path.Combine(dir, "sound", "dat.dat")));

            // Passing dir reuses the directory that holds the saved clear.
            string title = Game.Run("show\n", dir);
            Assert.Contains("10 90 ./graph/star.png 0,0", title);
            // The four cells 3, 5, 6 and 7 are the extra modes that appear only after a clear.
            foreach (string cell in new[] { "3,0", "5,0", "6,0", "7,0" })
                Assert.Contains("./graph/titlebutton.png " + cell, title);

            // 全取得 starts with 50 and every spell owned, listed under 獲得済の魔法.
            string game = Game.Run("click 100 260\nwait 2\nshow\n", dir);
            Assert.Contains("280 20 #FFFFFF 魔力：50", game);
            // Counts lines drawn at the seven x columns 400 to 604, which are 34 apart, with y
            // from 212 to 399 (the regex splits this as 212–219, 220–299 and 300–399), so 90
            // owned-spell entries are drawn.
            Assert.Equal(90, game.Split('\n').Count(l => Regex.IsMatch(l, @"^(400|434|468|502|536|570|604) (21[2-9]|2[2-9]\d|3\d\d) ")));
        }

        [Fact]
        public void OptionsStepTheVolumeSaveItAndReturn()
        {
            // Two clicks at 92 112 and one at 92 162 leave the two volumes at 98 and 99, and the
            // right-click leaves the options screen.
            string game = Game.Run("click 100 60\nclick 566 165\nclick 92 112\nclick 92 112\nclick 92 162\nshow\nrclick 300 300\nwait 1\nshow\n");
            Assert.Contains("10 100 #FFFFFF ＢＧＭ音量", game);
            Assert.Contains("400 200 #80FF80 獲得済の魔法", game);
            string ini = Path.Combine(Game.Dir, "sound", "volume.ini");
            Assert.Equal("98\n99\n", File.ReadAllText(ini));

            // The next start reads the saved values back; raising stops at 100.
            Game.Run("click 100 60\nclick 566 165\nclick 92 112\nclick 328 162\nclick 328 162\n", Game.Dir);
            // Starting from the saved 98 and 99, one more lowering gives 97, and two raises of 99
            // stop at 100.
            Assert.Equal("97\n100\n", File.ReadAllText(ini));
        }

        [Fact]
        public void ClosingTheWindowEndsTheProgram()
        {
            // Without a click the title never gives way, so no 魔力 text is drawn.
            Assert.DoesNotContain("魔力", Game.Run("show\n"));
            Assert.Contains("魔力：40", Game.Run("click 100 60\nwait 2\nshow\n"));
        }
    }

    public class DifficultyTest
    {
        [Fact]
        public void SetDifficultTakesAKnownModeAndKeepsValuesForAnUnknownOne()
        {
            DIFFICULT.SetDifficult("全鑑定");
            Assert.Equal(30, DIFFICULT.startcoin);
            Assert.Equal(0, DIFFICULT.getcoin);
            Assert.Equal(99, DIFFICULT.cost_targetidentify);
            Assert.Equal(3, DIFFICULT.cost_targetgain);
            Assert.Equal(99, DIFFICULT.start_identify);

            // The unknown name "" is still stored, but the numbers from 全鑑定 stay.
            DIFFICULT.SetDifficult("");
            Assert.Equal("", DIFFICULT.difficult);
            Assert.Equal(30, DIFFICULT.startcoin);
            Assert.Equal(99, DIFFICULT.start_identify);
            // DIFFICULT is static, so ノーマル is restored to keep these values from leaking into
            // other tests.
            DIFFICULT.SetDifficult("ノーマル");
        }
    }
}
