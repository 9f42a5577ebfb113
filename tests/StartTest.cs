/*
 * Drives the game through Game.Run scripts made of show, click and wait lines, then searches the
 * drawn output for position, colour or image, and text or cell. It checks the three title buttons,
 * then that picking the first one and confirming opens the game screen.
 */
using Xunit;

namespace status10.Tests
{
    public class StartTest
    {
        [Fact]
        public void TitleThenNormalOpensTheGameScreen()
        {
            string title = Game.Run("show\n");
            Assert.Contains("0 0 ./graph/title.png 0,0", title);
            Assert.Contains("60 10 ./graph/titlebutton.png 0,0", title);
            Assert.Contains("60 50 ./graph/titlebutton.png 1,0", title);
            Assert.Contains("60 90 ./graph/titlebutton.png 2,0", title);

            // The click at 100 60 lands on the button drawn at y 50, and the later click continues
            // to the game screen.
            string game = Game.Run("click 100 60\nwait 2\nshow\nclick 612 162\nwait 2\nshow\n");
            Assert.Contains("280 20 #FFFFFF 魔力：40", game);
            Assert.Contains("0 20 #FFFFFF 「あなた」", game);
            Assert.Contains("100 20 #FFFFFF HP：1000", game);
            Assert.Contains("180 20 #FFFFFF 呪書残り：10", game);
            // Each of the thirty foes, IDs 1 to 30, draws its own icon cell.
            for (int id = 1; id <= 30; id++)
                Assert.Contains("./graph/icon.png " + id + ",0", game);
            Assert.Contains("#FFFFFF [　0　]　ようこそ", game);
        }
    }
}
