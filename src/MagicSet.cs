/*
 * Keeps the per-run state of every spell (whether it is identified, whether it is gained, a
 * temporary cover name and a player-chosen tag) and draws the screens that show and change that
 * state. The static constructor and Reset build one CDataMagic per entry of DATA.magic, shuffle
 * their order and hand out cover names from DATA.tempname in that order, so each run pairs spells
 * with different cover names. The list-drawing methods are called every frame: they colour each
 * label from its state, show tooltips, spend UnitSet.coin on purchase buttons, and return or act
 * on the clicked spell. Clicking an unidentified label in the menu or battle log opens
 * SetUserName, a blocking loop of its own that lets the player tag the spell with a guessed real
 * name, after which every unidentified label is rebuilt. Every lookup is keyed by the spell's real
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using DxLibDLL;

namespace status10
{
    static class MagicSet
    {
        /// <summary>
        /// Keyed by real spell name. After the shuffle it is rebuilt so its enumeration follows the
        /// shuffled order, which fixes both the cover-name pairing and the order in which the list
        /// methods that walk magic draw spells.
        /// </summary>
        static Dictionary<string, CDataMagic> magic;//攻略できない可能性があるから、ちゃんとhaveも作る。
        /// <summary>
        /// Real names of gained spells in the order DoGain received them. DrawList and the gained
        /// section of MagicMode_DrawList walk this list, so gained spells appear in acquisition
        /// order rather than in the shuffled order.
        /// </summary>
        static List<string> havemagic;

        /// <summary>
        /// Assigned from outside this class. Reset and SetUserName call into it, so it has to be
        /// set before either of them runs.
        /// </summary>
        public static CFlowLog flowLog;


        /// <summary>
        /// 魔法が入っているメニュー画面。
        /// 獲得済の魔法が入っているステータス画面もあり得る。
        /// 戦闘のログから獲得状況のみを見ることもある
        /// </summary>
        static MagicSet()
        {
            // Same build as Reset, except that it also creates the four shop buttons and leaves
            // flowLog alone.
            magic = new Dictionary<string, CDataMagic>();
            havemagic = new List<string>();
            RandGet = new CAnimeButton("魔法獲得ボタン", "魔法獲得ボタンP");
            RandIdentify = new CAnimeButton("ランダム鑑定ボタン", "ランダム鑑定ボタンP");
            HPUP = new CAnimeButton("HPUPボタン", "HPUPボタンP");
            Begin = new CAnimeButton("初期セットボタン", "初期セットボタンP");

            // Each entry's 名前 value becomes both the key and the real name, and every spell starts
            // neither identified nor gained. Two entries with the same 名前 would make Add throw
            // ArgumentException.
            foreach (var d in DATA.magic)
            {
                CDataMagic m = new CDataMagic();
                magic.Add(d.Value["名前"], m);
                magic[d.Value["名前"]].name = d.Value["名前"];
                magic[d.Value["名前"]].identify = false;
                magic[d.Value["名前"]].gain = false;
            }

            //同じように表示しない為に名前をシャッフルする
            var temp_magic = UTILITY.Shuffle(magic);

            // Rebuilt from the shuffled sequence so that its enumeration order, and with it the
            // cover-name pairing below, follows the shuffle.
            magic = new Dictionary<string, CDataMagic>();
            foreach (var m in temp_magic)
            {
                magic.Add(m.Key, m.Value);
            }
            //名前をシャッフルした後はボタンイメージを再構成
            int count = 0;
            foreach (var m in magic)
            {
                // The n-th spell in shuffled order gets the n-th key of DATA.tempname, so
                // DATA.tempname needs at least as many keys as there are spells or the index goes
                // out of range. The label starts grey because a fresh entry is unidentified and
                // has no tag, so Name() returns this cover name.
                m.Value.no_identify_name = DATA.tempname.Keys.ToArray()[count];
                m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 128, 128), DX.GetColor(255, 255, 0));

                count++;
            }
        }

        /// <summary>
        /// Starts a new run: it discards all identify, gain and tag state and reshuffles the cover
        /// names.
        /// </summary>
        public static void Reset()
        {
            magic = new Dictionary<string, CDataMagic>();
            havemagic = new List<string>();

            // flowLog must already be assigned here, unlike in the static constructor.
            flowLog.Clear();

            foreach (var d in DATA.magic)
            {
                CDataMagic m = new CDataMagic();
                magic.Add(d.Value["名前"], m);
                magic[d.Value["名前"]].name = d.Value["名前"];
                magic[d.Value["名前"]].identify = false;
                magic[d.Value["名前"]].gain = false;
            }

            //同じように表示しない為に名前をシャッフルする
            var temp_magic = UTILITY.Shuffle(magic);

            magic = new Dictionary<string, CDataMagic>();
            foreach (var m in temp_magic)
            {
                magic.Add(m.Key, m.Value);
            }
            //名前をシャッフルした後はボタンイメージを再構成
            int count = 0;
            foreach (var m in magic)
            {
                m.Value.no_identify_name = DATA.tempname.Keys.ToArray()[count];
                m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 128, 128), DX.GetColor(255, 255, 0));

                count++;
            }
        }

        /// <summary>
        /// 存在しているかしてないかを返す。誰も鑑識魔法を持ってないと鑑識不能になるから
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static bool DontExistMagic(string name)
        {
            // Linear scan of the keys; true means the name is not a spell tracked here. Callers
            // treat such names as known: Identify and Gain return true, Color gives white, and
            // Name and UserName echo the input back.
            foreach (var m in magic)
            {
                if (m.Key == name) return false;
            }

            return true;
        }

        public static bool Identify(string name)
        {
            if (DontExistMagic(name)) return true;

            if (magic[name].identify) return true;

            return false;
        }

        /// <summary>
        /// Returns the text colour for a real name: white when it is identified or untracked, green
        /// when the player has tagged it through SetUserName, and grey otherwise. These are the
        /// same three colours that DrawList applies to labels.
        /// </summary>
        public static int Color(string name)
        {
            if (DontExistMagic(name)) return DX.GetColor(255, 255, 255);

            if (magic[name].identify) return DX.GetColor(255, 255, 255);

            // This line is only reached for tracked, unidentified spells, so UserName here returns
            // user_name rather than echoing the name.
            if (UserName(name) != "") return DX.GetColor(128, 255, 128);

            return DX.GetColor(128, 128, 128);
        }

        public static bool Gain(string name)
        {
            if (DontExistMagic(name)) return true;

            if (magic[name].gain) return true;

            return false;
        }

        /// <summary>
        /// Produces the same text as CDataMagic.Name for tracked spells, but it also accepts
        /// untracked names and returns them unchanged.
        /// </summary>
        public static string Name(string name)
        {
            if (DontExistMagic(name)) return name;

            if (Identify(name)) return name;

            return NoIdentifyName(name);

        }

        public static string UserName(string name)
        {
            if (DontExistMagic(name)) return name;

            return magic[name].user_name;
        }

        /// <summary>
        /// Unlike its neighbours it does not check DontExistMagic, so the name must be a key of
        /// magic or the dictionary indexer throws KeyNotFoundException. A non-empty tag wins over
        /// the cover name.
        /// </summary>
        public static string NoIdentifyName(string name)
        {
            if (magic[name].user_name != "")
            {
                return magic[name].user_name;
            }

            return magic[name].no_identify_name;
        }

        /// <summary>
        /// Replaces the label rather than recolouring it, so the real name shows in white from the
        /// next draw onward. The name must be a tracked one.
        /// </summary>
        public static void DoIdentify(string name)
        {

            magic[name].identify = true;
            magic[name].label = new CLabel(name, DX.GetColor(255, 255, 255), DX.GetColor(255, 255, 0));
        }

        /// <summary>
        /// Appends to havemagic without checking whether the name is already there. The callers in
        /// this class only pass spells whose gain is false.
        /// </summary>
        public static void DoGain(string name)
        {
            havemagic.Add(name);
            magic[name].gain = true;

        }

        /// <summary>
        /// Draws random keys until one is unidentified, then identifies it. With k unidentified
        /// spells out of n, each draw succeeds with chance k/n if UTILITY.Randomkey picks evenly,
        /// so one spell left among 40 takes about 40 draws on average.
        /// </summary>
        public static void RandomIdentify()
        {
            //鑑識されていない魔法を探しに行く
            #region
            bool flag = false;//見つかったらtrue。
            foreach (var m in magic.Keys)
            {
                if (!magic[m].identify)
                {
                    flag = true;
                    break;
                }
            }
            // This pre-check is what keeps the loop below from spinning forever once every spell
            // is identified.
            if (!flag) return;

            string key;
            while (true)
            {
                // Samples from DATA.magic's keys but indexes magic, which is keyed by the 名前
                // values, so the two must be the same strings for this lookup to succeed.
                key = UTILITY.Randomkey(DATA.magic.Keys.ToList());
                if (!magic[key].identify)
                {
                    break;
                }
            }

            #endregion

            DoIdentify(key);
        }

        /// <summary>
        /// Uses the same rejection sampling as RandomIdentify but on gain. It returns the real name
        /// gained, or an empty string when every spell is already gained; the 初期セット loop in
        /// RandButton_Draw relies on that empty string.
        /// </summary>
        public static string RandomGain()
        {
            //獲得していない魔法を探しに行く
            #region
            bool flag = false;//見つかったらtrue。
            foreach (var m in magic.Keys)
            {
                if (!magic[m].gain)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag) return "";

            string key;
            while (true)
            {
                key = UTILITY.Randomkey(DATA.magic.Keys.ToList());
                if (!magic[key].gain)
                {
                    break;
                }
            }

            #endregion

            DoGain(key);
            return key;
        }

        /// <summary>
        /// フロアマスターで。
        /// </summary>
        public static string DrawList(int x, int y, int max_row, int text_x, int text_y)
        {
            // Lays gained spells out in a grid whose cells are 34 px wide and 14 px tall. Returns
            // the real name of a label clicked this frame, or an empty string.
            int count_x = 0;
            int count_y = 0;
            string output = "";

            //獲得済の魔法を左端におく。
            #region
            foreach (var m in havemagic)
            {
                //リストに無い時も認識されなかったり、
                //鑑別してない元の名前が違ったりするから。

                if (!magic[m].gain) continue;

                //鑑識されていないから、魔法のラベルは色が変わる。
                if (Identify(m) == false && UserName(m) != "")
                {
                    magic[m].label.nopoint_color = DX.GetColor(128, 255, 128);
                }
                else
                {
                    if (Identify(m) == false)
                        magic[m].label.nopoint_color = DX.GetColor(128, 128, 128);
                    else
                        magic[m].label.nopoint_color = DX.GetColor(255, 255, 255);
                }

                // Recolouring happens every frame before drawing, so label colours reflect any
                // identify or tagging done since the last frame.
                magic[m].label.Draw(x + count_x * 34, y + count_y * 14, 20);

                if (magic[m].label.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab(UTILITY.MagicText(magic[m].name), 20), DX.GetColor(255, 255, 255));
                }

                // output keeps the last clicked label, so only one name comes back even if several
                // labels report a click.
                if (magic[m].label.Click())
                {
                    output = magic[m].name;
                }

                // The wrap happens once count_x exceeds max_row, so each row holds max_row + 1
                // labels: a max_row of 5 gives columns 0 to 5, then a new row.
                count_x++;
                //列内
                if (count_x > max_row)
                {
                    count_x = 0;
                    count_y++;
                }

            }
            #endregion


            return output;
        }

        /// <summary>
        /// メニュー画面での処理。
        /// 獲得済の魔法を全て表示しています。
        /// </summary>
        public static void MagicMode_DrawList(int x, int y, int max_row, int text_x, int text_y, List<Chavemagic> select_magic)
        {
            // Menu screen. Gained spells come first in havemagic order, then ungained ones in
            // shuffled order. Each cell is 89 px wide, with the label at x, the identify button 25
            // px to the right and, for ungained spells only, the gain button 50 px to the right. A
            // clicked unidentified label is remembered in name and handled after both sections are
            // drawn.
            string name = "";
            int count_x = 0, count_y = 0;

            //獲得済の魔法を表示する
            #region

            DX.DrawString(x + count_x * 89, y + count_y * 14, "獲得済の魔法", DX.GetColor(128, 255, 128));
            count_y++;
            foreach (var m in havemagic)
            {
                //リストに無い時も認識されなかったり、
                //鑑別してない元の名前が違ったりするから。

                if (magic[m].gain == false) continue;

                bool select = false;
                // Spells that appear in select_magic, matched by Chavemagic.Name() against the
                // real name, turn blue, but only while they are unidentified and untagged. Tagged
                // or identified spells keep the colour their label was built with.
                if (select_magic != null && !Identify(m) && UserName(m) == "")
                {
                    foreach (var l in select_magic)
                    {
                        if (l.Name() == m)
                        {
                            magic[m].label.nopoint_color = DX.GetColor(128, 128, 255);
                            select = true;
                            break;
                        }
                    }
                }

                // Resets untagged unidentified spells to grey each frame, so a blue highlight
                // disappears as soon as the spell leaves select_magic.
                if (select == false && Identify(m) == false && UserName(m) == "")
                    magic[m].label.nopoint_color = DX.GetColor(128, 128, 128);

                magic[m].label.Draw(x + count_x * 89, y + count_y * 14);

                if (Identify(m) == false)
                {
                    magic[m].button_identify.Draw(x + count_x * 89 + 25, y + count_y * 14);
                    if (magic[m].button_identify.Point())
                    {
                        UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab("指定鑑別\n魔力を" + (DIFFICULT.cost_targetidentify).ToString() + "消費します。", 20), DX.GetColor(255, 255, 255));
                    }
                    if (magic[m].button_identify.Click())
                    {
                        // A failed purchase only plays the buzzer. Coin is checked and deducted in
                        // the same frame as the click, so one click buys once.
                        if (UnitSet.coin < DIFFICULT.cost_targetidentify)
                        {
                            SoundPlayer.SoundPlay("ブー音");
                        }
                        else
                        {
                            UnitSet.coin -= DIFFICULT.cost_targetidentify;
                            SoundPlayer.SoundPlay("識別音");
                            // DoIdentify only changes fields of the CDataMagic value, so the
                            // enumeration of havemagic is not disturbed.
                            DoIdentify(m);
                        }
                    }
                }

                if (magic[m].label.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab(UTILITY.MagicText(magic[m].name), 20), DX.GetColor(255, 255, 255));
                    UTILITY.DrawString(text_x, text_y + 48, UTILITY.BSstring_tab(UTILITY.StackText(magic[m].name), 20), DX.GetColor(192, 192, 255));
                }

                // Identified spells cannot be tagged; only clicks on unidentified labels set name.
                if (magic[m].label.Click())
                {
                    //未鑑別ならばユーザーネーミングに行く。
                    if (Identify(m) == false)
                    {
                        name = m;
                    }
                }

                count_x++;
                //列内
                if (count_x > max_row)
                {
                    count_x = 0;
                    count_y++;
                }
            }
            #endregion

            //表示ここまで

            //未獲得の魔法を表示する
            #region
            count_x = 0;
            // Moves down two rows from the last gained row, which leaves one blank line before the
            // header, or two if the gained row had just wrapped.
            count_y += 2;

            DX.DrawString(x + count_x * 89, y + count_y * 14, "未獲得の魔法", DX.GetColor(128, 255, 128));
            count_y++;

            // Walks every tracked spell in shuffled order and skips gained ones, so a spell bought
            // in this loop moves to the upper section on the next frame.
            foreach (var m in magic.Keys)
            {
                //リストに無い時も認識されなかったり、
                //鑑別してない元の名前が違ったりするから。

                if (magic[m].gain == true) continue;

                bool select = false;
                if (select_magic != null && !Identify(m) && UserName(m) == "")
                {
                    foreach (var l in select_magic)
                    {
                        if (l.Name() == m)
                        {
                            magic[m].label.nopoint_color = DX.GetColor(128, 128, 255);
                            select = true;
                            break;
                        }
                    }
                }

                if (select == false && Identify(m) == false && UserName(m) == "")
                    magic[m].label.nopoint_color = DX.GetColor(128, 128, 128);

                magic[m].label.Draw(x + count_x * 89, y + count_y * 14);

                if (Identify(m) == false)
                {
                    magic[m].button_identify.Draw(x + count_x * 89 + 25, y + count_y * 14);
                    if (magic[m].button_identify.Point())
                    {
                        UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab("指定鑑別\n魔力を" + (DIFFICULT.cost_targetidentify).ToString() + "消費します。", 20), DX.GetColor(255, 255, 255));
                    }
                    if (magic[m].button_identify.Click())
                    {
                        if (UnitSet.coin < DIFFICULT.cost_targetidentify)
                        {
                            SoundPlayer.SoundPlay("ブー音");
                        }
                        else
                        {
                            UnitSet.coin -= DIFFICULT.cost_targetidentify;
                            SoundPlayer.SoundPlay("識別音");
                            DoIdentify(m);
                        }
                    }
                }

                // Buying a spell here calls DoGain, which appends to havemagic and sets gain. Only
                // CDataMagic fields and the separate list change, so iterating magic.Keys stays
                // valid.
                magic[m].button_gain.Draw(x + count_x * 89 + 50, y + count_y * 14);
                if (magic[m].button_gain.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab("指定獲得\n魔力を" + (DIFFICULT.cost_targetgain).ToString() + "消費します。", 20), DX.GetColor(255, 255, 255));
                }
                if (magic[m].button_gain.Click())
                {
                    if (UnitSet.coin < DIFFICULT.cost_targetgain)
                    {
                        SoundPlayer.SoundPlay("ブー音");
                    }
                    else
                    {
                        UnitSet.coin -= DIFFICULT.cost_targetgain;
                        SoundPlayer.SoundPlay("識別音");
                        DoGain(m);
                    }
                }


                if (magic[m].label.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab(UTILITY.MagicText(magic[m].name), 20), DX.GetColor(255, 255, 255));
                    UTILITY.DrawString(text_x, text_y + 48, UTILITY.BSstring_tab(UTILITY.StackText(magic[m].name), 20), DX.GetColor(192, 192, 255));
                }

                if (magic[m].label.Click())
                {
                    //未鑑別ならばユーザーネーミングに行く。
                    if (Identify(m) == false)
                    {
                        name = m;
                    }
                }

                count_x++;
                //列内
                if (count_x > max_row)
                {
                    count_x = 0;
                    count_y++;
                }
            }
            #endregion

            //表示ここまで

            //ユーザーネーム入力実行
            if (name != "")
            {
                // Runs after drawing, so the modal naming loop starts with this frame's menu
                // already drawn. After it returns, every label's text is refreshed from Name().
                SetUserName(name);

                foreach (var m in magic)
                {
                    m.Value.label.text = m.Value.Name();

                    // Unidentified spells whose display text is no longer the cover name carry a
                    // tag and get a green label; the rest of the unidentified spells get a grey
                    // one. Identified spells keep their existing label, with only the text
                    // refreshed. Replacing the label objects drops any blue selection colour until
                    // the next frame recolours it.
                    if (m.Value.label.text != m.Value.no_identify_name && !Identify(m.Value.name))
                    {
                        m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 255, 128), DX.GetColor(255, 255, 128));
                    }
                    //未鑑識
                    else if (!Identify(m.Value.name))
                    {
                        m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 128, 128), DX.GetColor(255, 255, 128));
                    }
                }
            }

        }

        /// <summary>
        /// 戦闘時のログ。
        /// </summary>
        public static void BattleLogMode_DrawList(int x, int y, int max_row, int text_x, int text_y, List<Chavemagic> select_magic)
        {
            // Battle-log variant: it draws every tracked spell, gained or not, in shuffled order
            // with 29 px columns and no purchase buttons. It uses the same blue and grey selection
            // colouring and the same click-to-tag flow as MagicMode_DrawList.
            string name = "";
            int count_x = 0, count_y = 0;

            // Drawing starts on the second row, and no header is drawn in the first.
            count_y++;
            foreach (var m in magic.Keys)
            {
                //リストに無い時も認識されなかったり、
                //鑑別してない元の名前が違ったりするから。

                bool select = false;
                if (select_magic != null && !Identify(m) && UserName(m) == "")
                {
                    foreach (var l in select_magic)
                    {
                        if (l.Name() == m)
                        {
                            magic[m].label.nopoint_color = DX.GetColor(128, 128, 255);
                            select = true;
                            break;
                        }
                    }
                }

                if (select == false && Identify(m) == false && UserName(m) == "")
                    magic[m].label.nopoint_color = DX.GetColor(128, 128, 128);

                magic[m].label.Draw(x + count_x * 29, y + count_y * 14);

                if (magic[m].label.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.BSstring_tab(UTILITY.MagicText(magic[m].name), 20), DX.GetColor(255, 255, 255));
                }

                if (magic[m].label.Click())
                {
                    //未鑑別ならばユーザーネーミングに行く。
                    if (Identify(m) == false)
                    {
                        name = m;
                    }
                }

                count_x++;
                //列内
                if (count_x > max_row)
                {
                    count_x = 0;
                    count_y++;
                }
            }
            #region

            //ユーザーネーム入力実行
            if (name != "")
            {
                SetUserName(name);

                foreach (var m in magic)
                {
                    m.Value.label.text = m.Value.Name();

                    if (m.Value.label.text != m.Value.no_identify_name && !Identify(m.Value.name))
                    {
                        m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 255, 128), DX.GetColor(255, 255, 128));
                    }
                    //未鑑識
                    else if (!Identify(m.Value.name))
                    {
                        m.Value.label = new CLabel(m.Value.Name(), DX.GetColor(128, 128, 128), DX.GetColor(255, 255, 128));
                    }
                }
            }

            #endregion
        }

        #region

        /// <summary>
        /// Shop buttons created in the static constructor and drawn by RandButton_Draw; Reset keeps
        /// the same instances.
        /// </summary>
        static CAnimeButton RandGet, RandIdentify, HPUP, Begin;


        /// <summary>
        /// Draws the four shop buttons in a row 50 px apart and 50 px above (x, y), and writes each
        /// hover tooltip at (x, y) itself. Each purchase checks UnitSet.coin against its DIFFICULT
        /// cost, buzzes on refusal, and otherwise deducts the cost before acting.
        /// </summary>
        public static void RandButton_Draw(int x, int y)
        {
            RandGet.Draw(x, y - 50);
            if (RandGet.Point())
            {
                UTILITY.DrawString(x, y, UTILITY.BSstring_tab("ランダム獲得\n魔力を" + (DIFFICULT.cost_randgain).ToString() + "消費します。", 20), DX.GetColor(255, 255, 255));
            }

            if (RandGet.Click())
            {
                // With every spell owned (or identified, below) nothing is sold.
                if (UnitSet.coin < DIFFICULT.cost_randgain || magic.Values.All(m => m.gain))
                {
                    SoundPlayer.SoundPlay("ブー音");
                }
                else
                {
                    UnitSet.coin -= DIFFICULT.cost_randgain;
                    SoundPlayer.SoundPlay("識別音");
                    RandomGain();
                }
            }


            RandIdentify.Draw(x + 50, y - 50);
            if (RandIdentify.Point())
            {
                UTILITY.DrawString(x, y, UTILITY.BSstring_tab("ランダム鑑別\n魔力を" + (DIFFICULT.cost_randidentify).ToString() + "消費します。", 20), DX.GetColor(255, 255, 255));
            }

            if (RandIdentify.Click())
            {
                if (UnitSet.coin < DIFFICULT.cost_randidentify || magic.Values.All(m => m.identify))
                {
                    SoundPlayer.SoundPlay("ブー音");
                }
                else
                {
                    UnitSet.coin -= DIFFICULT.cost_randidentify;
                    SoundPlayer.SoundPlay("識別音");
                    RandomIdentify();
                }
            }

            HPUP.Draw(x + 100, y - 50);
            if (HPUP.Point())
            {
                UTILITY.DrawString(x, y, UTILITY.BSstring_tab("HP上昇\n魔力を" + (DIFFICULT.cost_hpup).ToString() + "消費し、HPを50上昇させます。", 20), DX.GetColor(255, 255, 255));
            }

            if (HPUP.Click())
            {
                // The HP purchase has no exhaustion check, so it can be bought for as long as coin
                // lasts. It adds 50 through UnitSet.PlayerHPUP.
                if (UnitSet.coin < DIFFICULT.cost_hpup)
                {
                    SoundPlayer.SoundPlay("ブー音");
                }
                else
                {
                    UnitSet.coin -= DIFFICULT.cost_hpup;
                    SoundPlayer.SoundPlay("識別音");
                    UnitSet.PlayerHPUP(50);
                }
            }

            Begin.Draw(x + 150, y - 50);
            if (Begin.Point())
            {
                UTILITY.DrawString(x, y, UTILITY.BSstring_tab("初期セット\n魔力を" + (DIFFICULT.cost_randgain * 10).ToString() + "消費し、ランダムに10個魔法を獲得し、それらを装備します。", 20), DX.GetColor(255, 255, 255));
            }

            if (Begin.Click())
            {
                // Charges ten random-gain costs at once; for example, a cost of 30 makes this 300.
                if (UnitSet.coin < DIFFICULT.cost_randgain * 10 || magic.Values.All(m => m.gain))
                {
                    SoundPlayer.SoundPlay("ブー音");
                }
                else
                {
                    UnitSet.coin -= DIFFICULT.cost_randgain * 10;
                    SoundPlayer.SoundPlay("識別音");

                    string key = "";
                    // The player's equipped spells are cleared first. Then up to ten RandomGain
                    // calls each level up, on the player unit, the spell they gained. When fewer
                    // than ten unowned spells remain, the later calls return empty and are
                    // skipped.
                    UnitSet.PlayerUnit().Magic_Clear();
                    for (int i = 0; i < 10; i++)
                    {

                        key = RandomGain();
                        if (key != "")
                        {
                            UnitSet.PlayerUnit().Magic_LevelUp(key);
                        }

                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Modal picker that runs its own draw loop until a choice is made, the player
        /// right-clicks, or ProcessMessage returns -1. The chosen real name becomes the tag shown
        /// in place of the cover name. It blocks the caller's frame loop meanwhile.
        /// </summary>
        static void SetUserName(string name)
        {
            //鑑識ならば発動しない
            #region
            SoundPlayer.SoundPlay("識別音");

            // The sound above plays even when the spell is already identified and nothing else
            // happens.
            if (Identify(name))
            {
                return;
            }

            // Candidates are the real names of all unidentified spells in DATA.magic order. This
            // may include the spell being tagged and names that other spells are already tagged
            // with.
            List<CLabel> list = new List<CLabel>();
            foreach (var m in DATA.magic)
            {
                if (Identify(m.Key))
                {
                    continue;
                }
                list.Add(new CLabel(m.Key, DX.GetColor(225, 225, 128), DX.GetColor(255, 255, 255)));
            }
            // A final entry that clears the tag instead of setting one.
            list.Add(new CLabel("栞を外す", DX.GetColor(225, 225, 128), DX.GetColor(255, 255, 255)));

            string ret = "";
            while (true)
            {
                // The exit checks run at the top, so after a click sets ret the frame is still
                // finished and flipped before the loop leaves.
                if (DX.ProcessMessage() == -1) break;
                if (Cmouse.RightClick()) break;
                if (ret != "") break;

                // No screen clear is done; this black box, and the one behind the log, are painted
                // over the last frame on each pass.
                DX.DrawBox(120, 120, 470, 450, DX.GetColor(0, 0, 0), 1);

                #region
                DX.DrawString(140, 140, magic[name].no_identify_name + " に挿む栞を選択してください。", DX.GetColor(255, 255, 255));
                int count_x = 0;
                int count_y = 0;
                int count_all = 0;
                foreach (var m in list)
                {
                    m.Draw(130 + count_x, 180 + count_y);
                    if (m.Point())
                    {
                        if (m.text != "栞を外す")
                            UTILITY.DrawString(130, 380, UTILITY.BSstring_tab(UTILITY.UserName_MagicText(magic[m.text].name), 20), DX.GetColor(255, 255, 255));
                    }

                    if (m.Click())
                        ret = m.text;

                    count_x += 50;
                    // Labels step 50 px, so a row holds x offsets 0 to 300, seven entries, before
                    // wrapping 12 px down. The second test wraps after the next-to-last entry, so
                    // 栞を外す always starts its own row: with 3 spells plus that entry, the wrap
                    // fires after the third spell (count_all 2, Count 4).
                    if (count_x > 300 || list.Count == count_all + 2)
                    {
                        count_x = 0;
                        count_y += 12;
                    }

                    count_all++;
                }
                #endregion

                //ログも表示する

                DX.DrawBox(0, 460, 640, 472, DX.GetColor(0, 0, 0), 1);
                // Shows the flow log under the picker so the latest messages stay visible while
                // the game loop is blocked.
                flowLog.Draw(0, 460);

                DX.ScreenFlip();//裏画面で書くと出力されない

            }

            if (ret != "") SoundPlayer.SoundPlay("識別音");

            // A right click or a closed window leaves ret empty and the existing tag unchanged.
            if (ret == "栞を外す")
            {
                magic[name].user_name = "";
            }
            else if (ret != "")
            {
                magic[name].user_name = ret;
            }

            #endregion

        }

        /// <summary>
        /// 右クリックされたら、その名前を返す。
        /// </summary>
        /// <returns></returns>
        public static string RightClick()
        {
            // Returns the real name of a gained spell whose label reports a right click, or the
            // last such spell in shuffled order if several do. Ungained spells are ignored.
            string key = "";
            foreach (var m in magic)
            {
                if (!m.Value.gain) continue;

                if (m.Value.label.RightClick())
                {
                    key = m.Value.name;
                }
            }

            return key;
        }



        /// <summary>
        /// Draws every tracked spell in shuffled order on a 34 px by 14 px grid without recolouring
        /// labels, so each keeps the colour it was last given. Returns the clicked real name, or an
        /// empty string.
        /// </summary>
        public static string DrawAllList(int x, int y, int max_row, int text_x, int text_y)
        {
            int count_x = 0;
            int count_y = 0;
            string output = "";
            foreach (var m in magic)
            {
                m.Value.label.Draw(x + count_x * 34, y + count_y * 14);

                if (m.Value.label.Point())
                {
                    UTILITY.DrawString(text_x, text_y, UTILITY.MagicText(m.Value.name), DX.GetColor(255, 255, 255));
                }

                if (m.Value.label.Click())
                    output = m.Value.name;

                count_x++;
                //列内
                if (count_x > max_row)
                {
                    count_x = 0;
                    count_y++;
                }

            }

            return output;
        }
 
    }

    /// <summary>
    /// 鑑定してないと、名前がじゃっかん変わったり。
    /// </summary>
    class CDataMagic
    {
        /// <summary>
        /// Real name; it is also the key this object is stored under in MagicSet.magic.
        /// </summary>
        public string name;
        /// <summary>
        /// Cover name taken from DATA.tempname when the entries are built.
        /// </summary>
        public string no_identify_name;
        /// <summary>
        /// Display priority: the real name once identified, otherwise the player's tag, otherwise
        /// the cover name.
        /// </summary>
        public string Name()
        {
            if (identify) return name;
            if (user_name != "") return user_name;
            return no_identify_name;
        }

        public CLabel label;
        /// <summary>
        /// Empty means untagged. SetUserName sets it to a real spell name or back to empty.
        /// </summary>
        public string user_name = "";
        public bool identify;
        public bool gain;
        /// <summary>
        /// Each spell owns its own identify and gain buttons, so their hover and click state is
        /// kept per spell.
        /// </summary>
        public CAnimeButton button_identify = new CAnimeButton("鑑定ボタン", "鑑定ボタンP");
        public CAnimeButton button_gain = new CAnimeButton("獲得ボタン", "獲得ボタンP");


    }


    /// <summary>
    /// Pairs a unit with a win_point that is fixed at construction.
    /// </summary>
    class EnemyRoundRobin
    {
        public double win_point;
        public Cunit unit;
        public EnemyRoundRobin(Cunit unit, double win_point)
        {
            this.unit = unit;
            this.win_point = win_point;
        }
    }

    /// <summary>
    /// Pairs a unit with a public win_point that starts at 0.0; this class holds no logic for it.
    /// </summary>
    class UnitRoundRobin
    {
        public Cunit unit;
        public double win_point = 0.0;

        public UnitRoundRobin(Cunit unit)
        {
            this.unit = unit;
        }
    }
}
