using Xunit;

namespace status10.Tests
{
    public class UtilityTest
    {
        [Fact]
        public void BSstringTabWrapsIndentsAndKeepsItsLineLimit()
        {
            // A line breaks once it holds more than row * 2 Shift_JIS bytes; wrapped lines are indented.
            Assert.Equal("あいうえ\n　　おかきく\n　　けこ\n", UTILITY.BSstring_tab("あいうえおかきくけこ", 2));
            Assert.Equal("あいうえ\n　　おかきく", UTILITY.BSstring_tab("あいうえおかきくけこ", 2, 2));
            // Never after a digit, nor before a comma or a full stop.
            Assert.Equal("あい123う\n　　え\n", UTILITY.BSstring_tab("あい123うえ", 1));
            Assert.Equal("あいう、\n　　え\n", UTILITY.BSstring_tab("あいう、え", 1));
        }

        [Fact]
        public void LevelupStringScalesBracketedNumbers()
        {
            Assert.Equal("攻撃30、毒6", UTILITY.LevelupString("攻撃[10]、毒[2]", 3));
        }
    }
}
