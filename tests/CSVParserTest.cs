using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace status10.Tests
{
    public class CSVParserTest
    {
        /// <summary>
        /// The second header is empty, one quoted field holds a comma, and one field holds a space,
        /// which comes back as an underscore.
        /// </summary>
        const string Table = "名前,,属性,説明\n毒矢,x,攻撃,\"毒を与え,刺す\"\n術撃,y,攻撃,ただの 魔法\n";

        static void Check(Dictionary<string, Dictionary<string, string>> table)
        {
            Assert.Equal(new[] { "毒矢", "術撃" }, table.Keys);
            // The column with an empty header is left out.
            Assert.Equal(new[] { "名前", "属性", "説明" }, table["毒矢"].Keys);
            Assert.Equal("毒を与え,刺す", table["毒矢"]["説明"]);
            Assert.Equal("ただの_魔法", table["術撃"]["説明"]);
        }

        [Fact]
        public void ParserTextReadsATableFromAString()
        {
            Check(new CSVParser().ParserText(Table));
        }

        [Fact]
        public void ParserReadsAShiftJisFile()
        {
            string file = Path.GetTempFileName();
            // Shift_JIS is only available because Game.Setup registers the code pages provider.
            File.WriteAllText(file, Table, Encoding.GetEncoding("Shift_JIS"));
            Check(new CSVParser().parser(file));
            File.Delete(file);
        }

        [Fact]
        public void ALineBreakInAQuotedFieldStaysALineBreak()
        {
            string table = "名前,説明\r\n毒矢,\"一行目\r\n二行目\"\r\n";
            // The CRLF inside the quotes comes back as a bare "\n".
            Assert.Equal("一行目\n二行目", new CSVParser().ParserText(table)["毒矢"]["説明"]);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, table, Encoding.GetEncoding("Shift_JIS"));
            Assert.Equal("一行目\n二行目", new CSVParser().parser(file)["毒矢"]["説明"]);
            File.Delete(file);
        }

        [Fact]
        public void ParserTextSkipsRowsWithoutAKey()
        {
            // The key column's header is empty, so no row has a key and the table stays empty.
            Assert.Empty(new CSVParser().ParserText(",名前\nx,毒矢\ny,術撃\n"));
        }
    }
}
