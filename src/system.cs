/*
 * Holds shared game settings and helpers as static classes: font constants and one shared Random,
 * difficulty parameters chosen by name, colour values, data tables and graphics read from embedded
 * CSV resources, and file encryption with a key derived from a fixed password. It also has
 * builders for magic description text, multi-line text drawing and wrapping, an array shuffle, and
 * mouse helpers. Static data loads on first access of each class, so the DxLib calls inside
 * CONTENTS and COLOR run whenever those classes are first touched. CONTENTS.Update_Anime must be
 * called once per frame for animations to advance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DxLibDLL;
using System.Security.Cryptography;
using System.IO;
namespace status10
{
    static class SYSTEM
    {
        public const int FONT_SIZE = 12 ;
        public const int FONT_THICKNESS = 3;
        /// <summary>
        /// One Random instance is shared by Randomkey and Shuffle, so all random picks draw from
        /// the same sequence.
        /// </summary>
        public static System.Random rand = new Random();
    }
    static class DIFFICULT
    {
        public static string difficult{get;private set;}
        /// <summary>
        /// These initial values equal the ノーマル set and stay in force until SetDifficult receives a
        /// known name.
        /// </summary>
        public static int startcoin = 40;
        public static int getcoin = 8;
        public static int enemy_hpup = 50;
        public static int cost_randgain = 2;
        public static int cost_randidentify = 2;
        public static int cost_targetgain = 7;
        public static int cost_targetidentify = 3;
        public static int cost_hpup = 5;
        public static int start_identify = 0;
        public static int start_gain = 0;
        /// <summary>
        /// Each known name overwrites all ten values; the names are distinct, so at most one branch
        /// runs. An unknown or empty name only records the name and keeps whatever values were set
        /// before.
        /// </summary>
        public static void SetDifficult(string name)
        {
            difficult = name;
            if (name == "イージー")
            {
                startcoin = 40;
                getcoin = 10;
                enemy_hpup = 0;
                cost_randgain = 2;
                cost_randidentify = 2;
                cost_targetgain = 7;
                cost_targetidentify = 3;
                cost_hpup = 5;
                start_identify = 0;
                start_gain = 0;
            }
            if (name == "ノーマル")
            {
                startcoin = 40;
                getcoin = 8;
                enemy_hpup = 50;
                cost_randgain = 2;
                cost_randidentify = 2;
                cost_targetgain = 7;
                cost_targetidentify = 3;
                cost_hpup = 5;
                start_identify = 0;
                start_gain = 0;
            }
            if(name == "ハード")
            {
                startcoin = 40;
                getcoin = 7;
                enemy_hpup = 75;
                cost_randgain = 2;
                cost_randidentify = 2;
                cost_targetgain = 7;
                cost_targetidentify = 3;
                cost_hpup = 5;
                start_identify = 0;
                start_gain = 0;
            }
            if (name == "むりだろ")
            {
                startcoin = 40;
                getcoin = 6;
                enemy_hpup = 100;
                cost_randgain = 2;
                cost_randidentify = 2;
                cost_targetgain = 7;
                cost_targetidentify = 3;
                cost_hpup = 5;
                start_identify = 0;
                start_gain = 0;
            }
            if (name == "ＴＮＰ")
            {
                startcoin = 20;
                getcoin = 3;
                enemy_hpup = 100;
                cost_randgain = 1;
                cost_randidentify = 1;
                cost_targetgain = 7;
                cost_targetidentify = 3;
                cost_hpup = 5;
                start_identify = 0;
                start_gain = 0;
            }
            if (name == "全鑑定")
            {
                startcoin = 30;
                getcoin = 0;
                enemy_hpup = 50;
                cost_randgain = 1;
                cost_randidentify = 99;
                cost_targetgain = 3;
                cost_targetidentify = 99;
                cost_hpup = 2;
                start_identify = 99;
                start_gain = 0;
            }
            if (name == "全取得")
            {
                startcoin = 50;
                getcoin = 0;
                enemy_hpup = 50;
                cost_randgain = 99;
                cost_randidentify = 1;
                cost_targetgain = 99;
                cost_targetidentify = 2;
                cost_hpup = 2;
                start_identify = 0;
                start_gain = 99;
            }
            if (name == "インフレ")
            {
                startcoin = 200;
                getcoin = 50;
                enemy_hpup = 500;
                cost_randgain = 10;
                cost_randidentify = 10;
                cost_targetgain = 50;
                cost_targetidentify = 15;
                cost_hpup = 1;
                start_identify = 0;
                start_gain = 0;
            }
        }

    }
    
    static class COLOR
    {
        /// <summary>
        /// Each colour is computed once, by DX.GetColor, on first access to COLOR.
        /// </summary>
        public static readonly int White = DX.GetColor(255, 255, 255);
        public static readonly int Black = DX.GetColor(0, 0, 0);
        public static readonly int Red = DX.GetColor(255, 0, 0);
        public static readonly int Blue = DX.GetColor(0, 0, 255);
        public static readonly int Green = DX.GetColor(0, 255, 0);
        public static readonly int LightRed = DX.GetColor(255, 128, 128);
        public static readonly int LightBlue = DX.GetColor(128, 128, 255);
        public static readonly int LightGreen = DX.GetColor(128, 255, 128);
    }
    static class DATA
    {
        /// <summary>
        /// Static fields initialise in declaration order, so CSV must stay above the tables that
        /// use it; otherwise it would still be null when they are parsed.
        /// </summary>
        static CSVParser CSV = new CSVParser();
        public static readonly Dictionary<string, Dictionary<string, string>>
            status = CSV.ParserText(status10.Properties.Resources.status),
            magic = CSV.ParserText(status10.Properties.Resources.magic),
            tempname = CSV.ParserText(status10.Properties.Resources.tempname),
            unitname = CSV.ParserText(status10.Properties.Resources.unitname);
    }

    static class CONTENTS
    {
        /// <summary>
        /// Maps a picture name to its current DxLib graph handle; for animated names Update_Anime
        /// replaces the entry with the handle of the current frame.
        /// </summary>
        public static readonly Dictionary<string, int> Graphic = new Dictionary<string, int>();
        /// <summary>
        /// Number of calls Update_Anime skips before each step: with 10, frames advance on every
        /// eleventh call.
        /// </summary>
        public static int AnimationSpeed = 10;
        static int nowAnimeFlame = 0;
        static readonly Dictionary<string, int[]> AnimeGraphic = new Dictionary<string, int[]>();
        static Dictionary<string, int> AnimeFlame = new Dictionary<string, int>();
        /// <summary>
        /// All animations share one counter and step together; each frame index wraps to 0 at its
        /// array length, so with three frames the index runs 0, 1, 2, 0.
        /// </summary>
        public static void Update_Anime()
        {
            nowAnimeFlame++;
            if (nowAnimeFlame <= AnimationSpeed)
            {
                return;
            }
            nowAnimeFlame = 0;
            foreach (var item in AnimeGraphic)
            {
                AnimeFlame[item.Key]++;
                if (AnimeFlame[item.Key] >= item.Value.Length)
                    AnimeFlame[item.Key] = 0;
                Graphic[item.Key] = AnimeGraphic[item.Key][AnimeFlame[item.Key]];
            }
        }
        static CSVParser CSV = new CSVParser();
        static readonly Dictionary<string, Dictionary<string, string>>
            graph = CSV.ParserText(status10.Properties.Resources.graph),
            largegraph = CSV.ParserText(status10.Properties.Resources.largegraph);
        static Dictionary<string, int>
            LargeGraph = new Dictionary<string, int>();
        /// <summary>
        /// Runs after the field initialisers, so graph and largegraph are parsed before this loop.
        /// Each row's 名前 value is used as a key into graph, so it must also be a row key there, and
        /// its ファイル value must be a row key of largegraph.
        /// </summary>
        static CONTENTS()
        {
            var text = CSV.ParserText(status10.Properties.Resources.graph);
            foreach(var item in text)
            {
                // A repeated 名前 keeps the first row's image and skips the rest.
                if (Graphic.ContainsKey(item.Value["名前"]))
                    continue;
                // Each sheet file is loaded once; the transparent colour is set from that sheet's
                // 透過R/G/B just before loading so it applies to that sheet.
                if (!LargeGraph.ContainsKey(item.Value["ファイル"]))
                {
                    DX.SetTransColor(int.Parse(largegraph[item.Value["ファイル"]]["透過R"]),
                                      int.Parse(largegraph[item.Value["ファイル"]]["透過G"]),
                                      int.Parse(largegraph[item.Value["ファイル"]]["透過B"]));

                    LargeGraph[item.Value["ファイル"]] = DX.LoadGraph(largegraph[item.Value["ファイル"]]["ファイル名"]);
                }
                // Cell size in pixels; grid coordinates from graph are multiplied by it, so x1 = 3
                // with xsize 32 cuts at x = 96.
                int xsize = int.Parse(largegraph[item.Value["ファイル"]]["xsize"]);
                int ysize = int.Parse(largegraph[item.Value["ファイル"]]["ysize"]);

                // An empty 順番 means a still image cut from cell x1, y1.
                if (item.Value["順番"] == "")
                {
                    var g = DX.DerivationGraph(int.Parse(graph[item.Value["名前"]]["x1"]) * xsize,
                                        int.Parse(graph[item.Value["名前"]]["y1"]) * ysize,
                                        xsize, ysize, LargeGraph[item.Value["ファイル"]]);
                    Graphic.Add(item.Value["名前"], g);
                }
                else
                {
                    List<int> ans = new List<int>();
                    // Each character of 順番 is one digit naming a coordinate pair, so "121" cuts
                    // frames from x1/y1, x2/y2, then x1/y1 again; a non-digit makes int.Parse
                    // throw.
                    foreach(var index in graph[item.Value["名前"]]["順番"])
                    {
                        int n = int.Parse(index.ToString());
                        var g = DX.DerivationGraph(int.Parse(graph[item.Value["名前"]]["x" + n.ToString()]) * xsize,
                                                    int.Parse(graph[item.Value["名前"]]["y" + n.ToString()]) * ysize,
                                                    xsize, ysize, LargeGraph[item.Value["ファイル"]]);
                        ans.Add(g);
                    }
                    // The first frame is shown until the first animation step, which counts from
                    // index 0.
                    Graphic.Add(item.Value["名前"], ans[0]);
                    AnimeGraphic.Add(item.Value["名前"], ans.ToArray());
                    AnimeFlame.Add(item.Value["名前"], 0);
                }
                
            }
        }
    }

    static class UTILITY
    {
        /// <summary>
        /// EncryptFile and DecryptFile both derive their key from this constant, so a file only
        /// decrypts while it and the salt stay the same.
        /// </summary>
        const string password = "PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Successive GetBytes calls continue one derived byte stream, so the IV is the bytes that
        /// follow the key, and the same password always yields the same pair. Sizes arrive in bits:
        /// RijndaelManaged's default 256-bit key and 128-bit block give 32 key bytes and 16 IV
        /// bytes.
        /// </summary>
        static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            
            var saltValueBytes = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            //Rfc2898DeriveBytesを使用して、鍵と初期化ベクタの作成
            var rfc2898 = new Rfc2898DeriveBytes(password, saltValueBytes);
            //反復回数の指定
            rfc2898.IterationCount = 1000;

            //鍵の作成
            key = rfc2898.GetBytes(keySize / 8);
            //初期化ベクタの作成
            iv = rfc2898.GetBytes(blockSize / 8);
            
        }
        
        /// <summary>
        /// Reads the source in 1024-byte chunks and writes them through a CryptoStream onto the
        /// destination, which FileMode.Create creates or truncates.
        /// </summary>
        public static void EncryptFile(string sourceFile, string destFile)
        {
            //RijndaelManagedオブジェクトを作成
            //通常、RijndaelManagedを使う。RijndaelはRijndaelManagedの親クラス
            var rijndael = new RijndaelManaged();

            //パスワードから共有鍵と初期ベクタを作成
            byte[] key, iv;
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //出力ストリーム
            using var fos = new FileStream(destFile, FileMode.Create, FileAccess.Write);

            //CryptoStreamを作成
            var encryptor = rijndael.CreateEncryptor();
            using var cs = new CryptoStream(fos, encryptor, CryptoStreamMode.Write);

            //元ファイルを開く
            using var fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            var bufferSize = 1024;
            var buffer = new byte[bufferSize];
            int readSize;
            while ((readSize = fs.Read(buffer, 0, buffer.Length)) > 0)
            {
                //暗号化された書き込み
                cs.Write(buffer, 0, readSize);
            }

            fs.Close();
            // Closing cs before fos writes the final padded block into the output while it is
            // still open.
            cs.Close();
            encryptor.Dispose();
            fos.Close();
        }

        //ファイルを復号する
        public static void DecryptFile(string sourceFile, string destFile)
        {
            // Mirrors EncryptFile: the same password, salt and default sizes give the same key and
            // IV, and the CryptoStream removes the padding as it reads.
            var rijndael = new RijndaelManaged();

            //パスワードから共有鍵と初期ベクタを作成
            byte[] key, iv;
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //入力ストリーム
            using var fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);

            //CryptoStreamを作成
            var decryptor = rijndael.CreateDecryptor();
            using var cs = new CryptoStream(fs, decryptor, CryptoStreamMode.Read);

            //復号化後のファイルを書き込むためのストリーム
            using var fos = new FileStream(destFile, FileMode.Create, FileAccess.Write);
            var bufferSize = 1024;
            var buffer = new byte[bufferSize];
            int readSize;
            // A read can return fewer than 1024 bytes, so only readSize bytes are written; 0 marks
            // the end of the decrypted data.
            while ((readSize = cs.Read(buffer, 0, buffer.Length)) > 0)
            {
                //復号されたデータの書き込み
                fos.Write(buffer, 0, readSize);
            }

            fos.Close();
            // Wrong key data or a corrupt file makes decryption throw; the streams are then
            // closed as the method is left.
            cs.Close();
            decryptor.Dispose();
            fs.Close();
        }

        /// <summary>
        /// Copies the keys into a list and picks one uniformly; an empty dictionary gives an empty
        /// string, since rand.Next(0) returns 0 and the loop finds nothing.
        /// </summary>
        public static string Dictionary_Randomkey(Dictionary<string,Dictionary<string,string>> dictionary)
        {
            var KeyList = dictionary.Keys.ToList();
            return Randomkey(KeyList);
        }

        public static string Randomkey(List<string> KeyList)
        {
            int target = SYSTEM.rand.Next(KeyList.Count);
            string ansname = "";
            int c = 0;

            // Walking to index target gives the same result as KeyList[target].
            foreach (var y in KeyList)
            {
                if (target == c)
                {
                    ansname = y;
                    break;
                }
                ++c;
            }
            return ansname;
        }
        /// <summary>
        /// Builds a two-line label. For identified magic the first line holds name, level,
        /// attribute (or full-width spaces to hold the column), ATK and WAIT, and the second the
        /// effect text; otherwise it shows the unidentified name, level and ???. LevelupString then
        /// scales bracketed numbers in either text by the level.
        /// </summary>
        public static string MagicLabelName(string name, int level)
        {
            string ans = "";
            if (MagicSet.Identify(name))
            {
                ans = name + level.ToString() + "　　";
                if (DATA.magic[name]["属性"] != "")
                    ans += DATA.magic[name]["属性"] + " ";
                else
                    ans += "　　 ";
                if (DATA.magic[name]["攻撃力"] != "")
                    ans += "ATK：" + DATA.magic[name]["攻撃力"] + " ";
                // WAIT drops by ウェイト減少 per level but not below 0: ウェイト 100, 減少 5 and level 3 show
                // 85, while level 30 shows 0. Without a decrease value the base wait is shown
                // under the ウェイト label instead.
                if (DATA.magic[name]["ウェイト"] != "" && DATA.magic[name]["ウェイト減少"] != "")
                    ans += "WAIT：" + Math.Max(0,(int.Parse(DATA.magic[name]["ウェイト"]) - level * int.Parse(DATA.magic[name]["ウェイト減少"]))) + " ";
                else if (DATA.magic[name]["ウェイト"] != "")
                    ans += "ウェイト：" + DATA.magic[name]["ウェイト"] + " ";
                ans = ans + "\n" + DATA.magic[name]["効果"];
            }
            else
            {
                ans = MagicSet.NoIdentifyName(name) + level.ToString() + "　　　???";
            }
            ans = LevelupString(ans, level);
            return ans;
        }
        /// <summary>
        /// Same layout as the identified label, with the unidentified name in brackets, no level,
        /// the base WAIT, and bracketed numbers left as written.
        /// </summary>
        public static string MagicText(string name)
        {
            string ans = "";
            if (MagicSet.Identify(name))
            {
                ans = name + "(" + MagicSet.NoIdentifyName(name) + ")　　";
                if (DATA.magic[name]["属性"] != "")
                    ans += DATA.magic[name]["属性"] + " ";
                else
                    ans += "　　 ";
                if (DATA.magic[name]["攻撃力"] != "")
                    ans += "ATK：" + DATA.magic[name]["攻撃力"] + " ";
                if (DATA.magic[name]["ウェイト"] != "")
                    ans += "WAIT：" + DATA.magic[name]["ウェイト"] + " ";
                ans = ans + "\n" + DATA.magic[name]["効果"];
            }
            else
            {
                ans = MagicSet.NoIdentifyName(name) + "　　　???";
            }
            return ans;
        }
        /// <summary>
        /// Builds the identified layout with no MagicSet lookup, showing name in both places.
        /// </summary>
        public static string UserName_MagicText(string name)
        {
            string ans = name + "(" + name + ")　　";
            if (DATA.magic[name]["属性"] != "")
                ans += DATA.magic[name]["属性"] + " ";
            else
                ans += "　　 ";
            if (DATA.magic[name]["攻撃力"] != "")
                ans += "ATK：" + DATA.magic[name]["攻撃力"] + " ";
            if (DATA.magic[name]["ウェイト"] != "")
                ans += "WAIT：" + DATA.magic[name]["ウェイト"] + " ";
            ans = ans + "\n" + DATA.magic[name]["効果"];

            return ans;
        }
        public static string StackText(string name)
        {
            // The 異常説明 column names a row of DATA.status; when it is empty, or the magic is
            // unidentified, the result is an empty string.
            string e = DATA.magic[name]["異常説明"];
            if (e == "")
                return "";
            string ans = "";
            if (MagicSet.Identify(name))
                ans = "スタック：" + e + "　" + DATA.status[e]["属性"] + "\n" + DATA.status[e]["説明"];
            return ans;
        }
        /// <summary>
        /// Draws each newline-separated line FONT_SIZE (12) pixels below the last and returns the
        /// line count: "a", newline, "b" draws at y and y + 12 and returns 2. A trailing newline
        /// adds an empty line that is counted.
        /// </summary>
        public static int DrawString(int x,int y,string str,int color)
        {
            int Rows = 1;
            string str2 = "";
            for(int i=0;i<str.Length;++i)
            {
                if(str[i] == '\n')
                {
                    DX.DrawString(x, y, str2, color);
                    y += SYSTEM.FONT_SIZE;
                    str2 = "";
                    ++Rows;
                    continue;
                }
                str2 += str[i];
            }
            DX.DrawString(x, y, str2, color);
            return Rows;
        }
        /// <summary>
        /// Gives the same line count as DrawString without drawing anything.
        /// </summary>
        public static int StringCols(string str)
        {
            int Rows = 1;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] == '\n')
                {
                    ++Rows;
                }
            }
            return Rows;
        }
        /// <summary>
        /// Splits lines the same way as DrawString, with a half-transparent box behind each line.
        /// Box width is the Shift_JIS byte count times FONT_SIZE / 2, so a half-width character
        /// counts 6 px and a full-width one 12 px: "ATK：5" is 6 bytes, 36 px.
        /// </summary>
        public static int DrawString_GetBack(int x,int y,string str,int color,int back_color)
        {
            var sjis = Encoding.GetEncoding("Shift_JIS");
            int Rows = 1;
            string str2 = "";
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] == '\n')
                {
                    DX.SetDrawBlendMode(DX.DX_BLENDMODE_ALPHA, 128);
                    DX.DrawBox(x, y, x + sjis.GetByteCount(str2) * SYSTEM.FONT_SIZE / 2, y + SYSTEM.FONT_SIZE, back_color, DX.TRUE);
                    // Blending is reset before the text is drawn, so only the box is translucent.
                    DX.SetDrawBlendMode(DX.DX_BLENDMODE_NOBLEND, 0);
                    DX.DrawString(x, y, str2, color);
                    y += SYSTEM.FONT_SIZE;
                    str2 = "";
                    ++Rows;
                    continue;
                }
                str2 += str[i];
            }
            DX.SetDrawBlendMode(DX.DX_BLENDMODE_ALPHA, 128);
            DX.DrawBox(x, y, x + sjis.GetByteCount(str2) * SYSTEM.FONT_SIZE / 2, y + SYSTEM.FONT_SIZE, back_color, DX.TRUE);
            DX.SetDrawBlendMode(DX.DX_BLENDMODE_NOBLEND, 0);
            DX.DrawString(x, y, str2, color);
            return Rows;
        }
        /// <summary>
        /// Wraps text by Shift_JIS byte width. Once a line's count exceeds row * 2, the current
        /// character ends the line, unless the next one is 、, 。 or a space, or the current one is a
        /// digit, so a line never ends right after a digit or just before those marks. With row 5
        /// and full-width text, each wrapped line holds seven characters: six are counted to 12,
        /// and the seventh is added uncounted before the break.
        /// </summary>
        public static string BSstring(string str, int row)
        {
            var sjis = Encoding.GetEncoding("Shift_JIS");
            System.Text.RegularExpressions.Regex tyusuuzi = new System.Text.RegularExpressions.Regex("[0-9]");
            List<string> list_str = new List<string>();
            string s = "";
            string ans = "";

            int count = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] == '\n')
                {
                    list_str.Add(s);
                    // An existing line break starts a new line indented by two full-width spaces,
                    // which the count ignores; wrapped lines here start unindented.
                    s = "　　";
                    count = 0;
                    continue;
                }
                if (i + 1 < str.Length &&
                    (count > row * 2 &&
                    str[i + 1] != '、' &&
                    str[i + 1] != '。' &&
                    str[i + 1] != ' ' &&
                    str[i + 1] != '　') && !tyusuuzi.IsMatch(str[i].ToString()))
                {
                    s += str[i];
                    list_str.Add(s);
                    s = "";
                    count = 0;
                    continue;
                }
                s += str[i];
                count += sjis.GetByteCount(str[i].ToString());
            }
            // Every line, the last included, is followed by a newline.
            list_str.Add(s);
            foreach (var y in list_str)
            {
                ans += y + "\n";
            }
            return ans;
        }
        /// <summary>
        /// Wraps like BSstring but indents wrapped lines too. With col &gt; 0 it keeps only the
        /// first col lines, the last kept one without its newline; the default -1 keeps all lines,
        /// each ending in a newline.
        /// </summary>
        public static string BSstring_tab(string str, int row,int col = -1)
        {
            var sjis = Encoding.GetEncoding("Shift_JIS");
            System.Text.RegularExpressions.Regex tyusuuzi = new System.Text.RegularExpressions.Regex("[0-9]");
            List<string> list_str = new List<string>();
            string s = "";
            string ans = "";

            int count = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] == '\n')
                {
                    list_str.Add(s);
                    s = "　　";
                    count = 0;
                    continue;
                }
                if (i + 1 < str.Length &&
                    (count > row * 2 &&
                    str[i + 1] != '、' &&
                    str[i + 1] != '。' &&
                    str[i + 1] != ' ' &&
                    str[i + 1] != '　') && !tyusuuzi.IsMatch(str[i].ToString()))
                {
                    s += str[i];
                    list_str.Add(s);
                    s = "　　";
                    count = 0;
                    continue;
                }
                s += str[i];
                count += sjis.GetByteCount(str[i].ToString());
            }
            list_str.Add(s);
            int columns = 0;
            foreach (var y in list_str)
            {
                ans += y;
                if(col > 0)
                {
                    ++columns;
                    if (columns >= col)
                        break;
                }
                ans += "\n";
                
            }
            return ans;
        }
        /// <summary>
        /// Passes the level to LevelupString_Replace, since MatchEvaluator takes only the match;
        /// this is not safe for use from more than one thread.
        /// </summary>
        static int LevelupString_level;
        /// <summary>
        /// Replaces each shortest [ ] span with its first run of digits times level, dropping the
        /// brackets: "[10]" at level 3 becomes "30". A bracket with no digits makes int.Parse
        /// throw.
        /// </summary>
        public static string LevelupString(string str,int level)
        {
            LevelupString_level = level;
            System.Text.RegularExpressions.MatchEvaluator me = new System.Text.RegularExpressions.MatchEvaluator(
                LevelupString_Replace);

            str = System.Text.RegularExpressions.Regex.Replace(str, @"\[.+?\]", me);
            return str;
        }
        static string LevelupString_Replace(System.Text.RegularExpressions.Match m)
        {

            string num_str = System.Text.RegularExpressions.Regex.Match(m.ToString(), "[0-9]+").Value;

            return (int.Parse(num_str) * LevelupString_level).ToString();
        }
        /// <summary>
        /// Fisher–Yates shuffle on a new array from ToArray, so the source is left as it was; every
        /// order is equally likely, and empty or one-element input comes back unchanged.
        /// </summary>
        public static T[] Shuffle<T>(this IEnumerable<T> src)
        {
            var array = src.ToArray();

            for (int i = array.Length - 1; i >= 1; i--)
            {
                var j = SYSTEM.rand.Next(i + 1);
                var tmp = array[i];
                array[i] = array[j];
                array[j] = tmp;
            }
            return array;
        }
    }
    /// <summary>
    /// LeftClick and RightClick return true only on the call where the button is first seen down,
    /// then false while it stays held. The previous state updates only when polled, so a release
    /// and new press that fall between two calls go unreported.
    /// </summary>
    static class Cmouse
    {
        static bool old_leftclick = false, old_rightclick = false;
        public static bool LeftClick()
        {
            if ((DX.GetMouseInput() & DX.MOUSE_INPUT_LEFT) != 0)
            {
                if (old_leftclick)
                    return false;
                old_leftclick = true;
                return true;
            }
            old_leftclick = false;
            return false;
        }
        public static bool RightClick()
        {
            if ((DX.GetMouseInput() & DX.MOUSE_INPUT_RIGHT) != 0)
            {
                if (old_rightclick)
                    return false;
                old_rightclick = true;
                return true;
            }
            old_rightclick = false;
            return false;
        }
        /// <summary>
        /// Strict comparisons leave the rectangle's edges outside: for (0, 0, 100, 50), a pointer
        /// at x = 0 or x = 100 is not over it.
        /// </summary>
        public static bool OnMouse(int x, int y, int x_2, int y_2)
        {
            int mouse_x, mouse_y;
            DX.GetMousePoint(out mouse_x, out mouse_y);
            if (mouse_x > x && mouse_x < x_2 && mouse_y > y && mouse_y < y_2)
            {
                return true;
            }
            return false;
        }
    }
}
