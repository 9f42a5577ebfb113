/*
 * Checks the game screen, the spell library, bookmarks and spell levels through full runs of
 * Game.Run, reading the printed frames. PoisonArrowAndLittleCoin is the only set-up here and runs
 * at a call line. Every script begins with the click at 100 60, and most move the pointer to 300
 * 300 before the last wait, away from where they clicked. Owned counts the spell lines of the last
 * library screen shown. GameScreenTest's last fact tests CFlowLog on its own, without a game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace status10.Tests
{
    static partial class Scenes
    {
        public static void PoisonArrowAndLittleCoin()
        {
            // Identifies and gains 毒矢 and leaves only 2 coin, which the later click at 62 134
            // cannot pay for.
            MagicSet.DoIdentify("毒矢");
            MagicSet.DoGain("毒矢");
            UnitSet.coin = 2;
        }
    }

    public class GameScreenTest
    {
        /// <summary>
        /// The first click of every game in these tests.
        /// </summary>
        const string Normal = "click 100 60\n";

        [Fact]
        public void HoveringAFoeShowsItsStatusAndTheButtonsTurnPages()
        {
            string foe = Game.Run(Normal + "move 420 20\nwait 1\nshow\n");
            Assert.Contains("350 220 #FFFFFF 「骸骨」", foe);
            Assert.Contains("450 220 #FFFFFF HP：1000", foe);
            // A spell name and level followed by full-width spaces and ??? in place of its
            // details.
            Assert.Matches(@"(?m)^350 \d+ #FFFFFF \S\S\d+　　　\?\?\?$", foe);

            // 612 162 turns the foe page: the icons then start at cell 16 and a back arrow appears
            // at 400 150; clicking 412 162 turns back to cell 1.
            string second = Game.Run(Normal + "click 612 162\nwait 1\nshow\n");
            Assert.Contains("400 0 ./graph/icon.png 16,0", second);
            Assert.Contains("400 150 ./graph/arrow.png 0,0", second);
            Assert.DoesNotContain("icon.png 1,0", second);
            Assert.Contains("400 0 ./graph/icon.png 1,0", Game.Run(Normal + "click 612 162\nclick 412 162\nwait 1\nshow\n"));
        }

        [Fact]
        public void AClickOnTheGuidesTextShowsAnotherTip()
        {
            // The text moves left a pixel a frame; a new tip starts again at the right edge.
            string game = Game.Run(Normal + "wait 5\nclick 634 465\nshow\n");
            Assert.Matches(@"(?m)^639 460 #FFFFFF \[　\d+　\]", game);
        }

        [Fact]
        public void TheGuidesTextKeepsScrollingAfterAClear()
        {
            // CFlowLog is used directly, with no game run; the fact passes if a thousand Draw
            // calls after Clear throw nothing.
            var guide = new CFlowLog();
            guide.Add("ようこそ");
            guide.Set(0);
            guide.Clear();
            for (int frame = 0; frame < 1000; frame++) guide.Draw(0, 460);
        }
    }

    public class LibraryTest
    {
        /// <summary>
        /// Opens the library with the button at 516 165 once the game has started.
        /// </summary>
        const string Library = "click 100 60\nclick 516 165\n";

        // The spells listed under 獲得済の魔法 on the last screen shown.
        static int Owned(string screen)
        {
            List<string> lines = screen.Split('\n').ToList();
            int from = lines.FindLastIndex(l => l.EndsWith("獲得済の魔法"));
            int to = lines.FindLastIndex(l => l.EndsWith("未獲得の魔法"));
            return lines.Skip(from + 1).Take(to - from - 1).Count(l => l.Contains(" #"));
        }

        [Fact]
        public void IdentifyAndGainCostTheirPrice()
        {
            // The click at 37 112 identifies a spell; its name then shows at 0 106, below the
            // 未獲得の魔法 header at 92.
            string library = Game.Run(Library + "click 37 112\nmove 300 300\nwait 1\nshow\n");
            Assert.Contains("0 50 #80FF80 獲得済の魔法", library);
            Assert.Contains("0 92 #80FF80 未獲得の魔法", library);
            Assert.Contains("280 20 #FFFFFF 魔力：37", library);
            Assert.Matches(@"(?m)^0 106 #FFFFFF \S\S$", library);

            // The click at 62 112 gains a spell instead, leaving 魔力 33 and two owned spells.
            string gained = Game.Run(Library + "click 62 112\nmove 300 300\nwait 1\nshow\n");
            Assert.Contains("280 20 #FFFFFF 魔力：33", gained);
            Assert.Equal(2, Owned(gained));
        }

        [Fact]
        public void HoverShowsTheSpellAndItsStackAndTooLittleCoinBuysNothing()
        {
            // The hover at 101 70 shows 毒矢's details; the click at 62 134 with only 2 coin buys
            // nothing.
            string library = Game.Run(Library + "call PoisonArrowAndLittleCoin\nmove 101 70\nwait 1\nshow\nclick 62 134\nmove 300 300\nwait 1\nshow\n");
            Assert.Matches(@"(?m)^350 200 #FFFFFF 毒矢\(\S\S\)　　攻撃 ATK：\[5\] WAIT：25 $", library);
            Assert.Contains("350 248 #C0C0FF スタック：毒　悪性", library);
            // Removing every "魔力：2" leaves no "魔力：", so each coin line shown begins with 2 and the
            // click spent nothing.
            Assert.DoesNotContain("魔力：", library.Replace("魔力：2", ""));
            Assert.Equal(2, Owned(library));
        }

        [Fact]
        public void TheLibrarysOwnButtons()
        {
            // Presses the four buttons along y 389 in the order 474, 374, 424, 524; the expected
            // result is 魔力 11, HP 1050, no 呪書 left and 12 owned spells.
            string library = Game.Run(Library + "click 474 389\nclick 374 389\nclick 424 389\nclick 524 389\nmove 300 300\nwait 1\nshow\n");
            Assert.Contains("280 20 #FFFFFF 魔力：11", library);
            Assert.Contains("100 20 #FFFFFF HP：1050", library);
            Assert.Contains("180 20 #FFFFFF 呪書残り：0", library);
            Assert.Equal(12, Owned(library));
        }
    }

    public class BookmarkTest
    {
        /// <summary>
        /// Open clicks the bookmark place at 12 112 in the library, and Pick then chooses the entry
        /// at 142 186.
        /// </summary>
        const string Open = "click 100 60\nclick 516 165\nclick 12 112\n";
        const string Pick = Open + "click 142 186\n";
        /// <summary>
        /// Look moves the pointer away and shows the frame after two more frames.
        /// </summary>
        const string Look = "move 300 300\nwait 2\nshow\n";

        [Fact]
        public void ABookmarkShowsInGreenUntilTakenOff()
        {
            // The first show captures the bookmark prompt before the pick is made.
            string picked = Game.Run(Open + "wait 1\nshow\nclick 142 186\n" + Look);
            // The first unowned spell is 赤書, or 赤巻 when the shuffle put 術撃 first.
            Assert.Matches(@"(?m)^140 140 #FFFFFF 赤\S に挿む栞を選択してください。$", picked);
            Assert.Contains("130 180 #E1E180 毒矢", picked);
            Assert.Contains("0 106 #80FF80 毒矢", picked);

            // A right click closes the list and keeps the bookmark; 栞を外す takes it off.
            Assert.Contains("0 106 #80FF80 毒矢", Game.Run(Pick + "click 12 112\nrclick 300 300\n" + Look));
            string off = Game.Run(Pick + "click 12 112\nclick 142 342\n" + Look);
            // Cutting from the last "魔力：" keeps only the last frame shown, where the unowned spell
            // is grey again.
            Assert.Matches(@"(?m)^0 106 #808080 赤\S$", off.Substring(off.LastIndexOf("魔力：")));
        }
    }

    public class EquipTest
    {
        [Fact]
        public void ClicksRaiseAndRightClicksLowerThePlayersSpells()
        {
            // Two clicks at 412 218 raise 術撃 to 3 and leave 呪書 at 7; the hover at 10 66 then shows
            // 術撃3 with ATK 45 and WAIT 17.
            string up = Game.Run("click 100 60\nclick 412 218\nclick 412 218\nclick 10 66\nwait 1\nshow\n");
            Assert.Contains("180 20 #FFFFFF 呪書残り：7", up);
            Assert.Contains("0 60 #FFFF80 術撃3　　攻撃 ATK：45 WAIT：17 ", up);

            // One right click at 412 218 and two at 10 66 bring 呪書 back to 10, and no 術撃1 line is
            // shown.
            string down = Game.Run("click 100 60\nclick 412 218\nclick 412 218\nrclick 412 218\nrclick 10 66\nrclick 10 66\nwait 1\nshow\n");
            Assert.Contains("180 20 #FFFFFF 呪書残り：10", down);
            Assert.DoesNotContain("術撃1", down);
        }
    }
}
