/*
 * Holds the roster: the player unit plus 30 generated units, along with the coin count, the kill
 * counter, and the paging and menu buttons drawn beside the list. Seityou turns the roster into
 * Growth's inputs: weighted opponents cloned from every non-player unit, and for each survivor a
 * group of magic-shuffled variants. EnemyGrowth copies onto each survivor the magic of its best
 * variant from Growth.Result. DrawList and the Point and Click helpers report unit IDs, with -1
 * meaning none. Reset rebuilds the roster the same way the static constructor does.
 */
using System.Collections.Generic;
using DxLibDLL;
namespace status10 {
    static class UnitSet {
        /// <summary>
        /// The player is added first, but the loops below recognise it by reference rather than by
        /// position.
        /// </summary>
        static List<Cunit> unitList = new List<Cunit>(); //unitのリスト

        static Cunit playerunit; //プレイヤーユニット

        static CunitFactory unitFactory = new CunitFactory(); //unit工場

        static CAnimeButton backbutton = new CAnimeButton("左ボタン", "左ボタンP"); //戻るボタン
        static CAnimeButton nextbutton = new CAnimeButton("右ボタン", "右ボタンP"); //進むボタン
        static CAnimeButton optbutton = new CAnimeButton("オプションボタン", "オプションボタンP"); //オプションボタン
        static CAnimeButton magbutton = new CAnimeButton("魔法ボタン", "魔法ボタンP"); //魔法ボタン

        /// <summary>
        /// Position, among non-player units only, of the first unit shown; it moves in steps of 15.
        /// </summary>
        static int drawunit = 0; //描写してるユニットの先頭の番号

        public static int coin { get; set; } //所持しているコイン
        public static int kill_number { get; set; } //倒した数
		
		//初期化
        static UnitSet() {
            coin = DIFFICULT.startcoin; //コインの初期値を与える
            if (playerunit == null) {
                //プレイヤー作成
                Cunit player_unit = unitFactory.playermake();
                unitList.Add(player_unit);

                playerunit = player_unit;
                //プレイヤーを除く30体作成
                for (int i = 0; i < 30; i++) {
                   Cunit unit = unitFactory.make();

                    unitList.Add(unit);
                }
            }

            kill_number = 0; //倒した数を0に
        }
		//リセット
        public static void Reset() {
            // Rebuilds everything the static constructor sets up: a new factory, the starting
            // coins, the player first, then 30 generated units, and zero kills.
            unitList = new List<Cunit>();

            unitFactory = new CunitFactory();

            coin = DIFFICULT.startcoin;
            Cunit player_unit = unitFactory.playermake();
            unitList.Add(player_unit);

            playerunit = player_unit;
            for (int i = 0; i < 30; i++) {
                Cunit unit = unitFactory.make();

                unitList.Add(unit);
            }
            kill_number = 0;
        }
		//プレイヤーユニット
        public static Cunit PlayerUnit() {
            return playerunit;
        }

        public static void EnemyGrowth() {
            // Only living non-player units are updated. Each needs a Growth group whose first
            // entry has the same name, as Seityou creates for every survivor.
            foreach (var x in unitList) {
                if (x == playerunit) continue;
                if (!x.live) continue;
                x.MagicSet(Growth.Result(x).Magic());
            }
        }

        //世代交代
        //units:ラウンドロビンのリスト（二次元）
        //enemys:ラウンドロビン（敵）のリスト
        public static void Seityou(ref List<List<UnitRoundRobin>> units, ref List<EnemyRoundRobin> enemys) {

            // Both lists are cleared in place, so anything holding the same list objects sees the
            // new contents.
            units.Clear();
            enemys.Clear();
            //倒した数の集計
            double total = 0;
            //生き残ったユニットのカウント
            double alivecount = 0;

            double maxhp = 0;
            foreach (var x in unitList) {
                if (x == playerunit) continue;
                //倒れたときのみ集計
                if (!x.live) {
                    // total counts kills by fallen units only and is used to share out their
                    // opponent weights.
                    total += x.kill_number;
                } else {
                    alivecount++;
                }
                //maxhpを最大hpに
                if (maxhp < x.hp) maxhp = x.hp;
            }



            CunitFactory unitFactory = new CunitFactory();
            foreach (var x in unitList) {
                if (x == playerunit) continue;
                // Survivors join the opponent pool with weight 1.
                if (x.live) {
                    var clone_unit = unitFactory.clonemake(x);
					//相手の敵になる（生きてるか倒れてるかによって確率が変わる）
                    enemys.Add(new EnemyRoundRobin(clone_unit, 1));
                } else {
                    var dead_unit = unitFactory.clonemake(x.GetBrokenUnit()); //倒れたユニットは壊れたユニットを複製

                    dead_unit.hp = maxhp; //hpを最大hpにあわせる

                    // A fallen unit weighs 50 times its share of all fallen kills: with fallen
                    // kills of 3 and 1 (total 4), the weights are 37.5 and 12.5.
                    enemys.Add(new EnemyRoundRobin(dead_unit, 50 * x.kill_number / total));
                }
            }

            foreach (var x in unitList) {
                if (x == playerunit) continue;
                if (!x.live) continue;
                // Each group holds the survivor itself first, then up to 9 variants; Growth.Result
                // matches on that first entry's name.
                List<Cunit> unitlist = RandomGrawth(x, 9); //魔力を組換えたユニットのリスト
                var unitround = new List<UnitRoundRobin>();
                foreach (var u in unitlist) {
					//ラウンドロビンを与える
                    var round = new UnitRoundRobin(u);
                    round.unit.hp = maxhp;
                    unitround.Add(round);
                }

                units.Add(unitround);

                
            }

        }
		//魔力の遺伝子組換え
        static List<Cunit> RandomGrawth(Cunit unit, int rand_number) {
            List<Cunit> results = new List<Cunit>();
            // results[0] is always the unit passed in.
            results.Add(unit); //元はいれる
            CunitFactory unitFactory = new CunitFactory();
            int rand = 0;
            for (int i = 0; i < rand_number; i++) {
                // Each round chooses a magic by spending rand on levels in list order. With levels
                // 3 and 4 and rand 5, the first is skipped, leaving 2, and the second is chosen.
                // If rand exceeds the sum of all levels, the round adds nothing.
                rand = SYSTEM.rand.Next(10); //0~9までの乱数
				//魔力をランダムに組換えるだけ
                foreach (var item in unit.Magic()) {
                    if (item.Level() < rand) {
                        rand -= item.Level();
                        continue;
                    }

                    // The clone moves one level from the chosen magic to a random key of
                    // DATA.magic, which may be that same magic.
                    Cunit clone_unit = unitFactory.clonemake(unit);
                    clone_unit.EnemyMagic_LevelDown(item.Name());
                    bool makeflag = false;
                    while (true) {

                        string key = UTILITY.Dictionary_Randomkey(DATA.magic);

                        // Keys already at 10 are drawn again, so the loop ends only once a key
                        // below 10 comes up.
                        if (clone_unit.Magic(key) >= 10) continue;
                        clone_unit.EnemyMagic_LevelUp(key);
                        results.Add(clone_unit);
                        makeflag = true;
                        break;
                    }
                    // At most one magic is changed per round.
                    if (makeflag) break;
                }
            }


            return results;
        }
        //IDからユニット取得
        public static Cunit UnitByID(int number) {
            foreach (var x in unitList) {
                if (x.ID() == number)
                    return x;
            }

            return null;
        }
		
        //描写 
		//座標x,y
		//max_row：横のマス数
        public static int DrawList(int x, int y, int max_row) {
            // returnnumber is the ID of the last clicked unit on this page, or -1 if none was
            // clicked.
            int returnnumber = -1;
            int cou = 0, row = 0;
            int skipcount = 0;
            foreach (var uni in unitList) {
                // Every icon, including the player's and those of off-page units, is reset before
                // drawing.
                uni.Icon().Reset();
                if (uni == playerunit) continue;
				//ユニットリストを15ずつ見ていく
                if (!(skipcount >= drawunit && skipcount < drawunit + 15)) {
                    skipcount++;
                    continue;
                }


                uni.Draw(x + cou, y + row);

                if (uni.Click()) returnnumber = uni.ID();

                // Cells are 47 px wide; after max_row cells the next row starts. For example,
                // max_row 5 lays out 15 units in 3 rows.
                cou += 47;
                if (cou >= max_row * 47) {
                    cou = 0;
                    row += 47;
                }
                skipcount++;
            }



            if (drawunit >= 15) {
                backbutton.Draw(x, y + 150);
                if (backbutton.Click()) {
                    drawunit -= 15;
                    // A page change returns -1 at once, dropping any unit click from the same
                    // call.
                    return -1;

                }
            }

            magbutton.Draw(x + 100 - 8, y + 141);
            optbutton.Draw(x + 150 - 8, y + 141);

            // unitList.Count includes the player, so with 30 other units this shows the next
            // button only while drawunit is 0 (0 < 15).
            if (drawunit < unitList.Count - 16) {
                nextbutton.Draw(x + 200, y + 150);
                if (nextbutton.Click()) {
                    drawunit += 15;
                    return -1;
                }
            }






            return returnnumber;
        }
        //プレイヤーの描画
        public static void PlayerDraw(int x, int y) {
            playerunit.Draw(x + 40, y);
            // The coin count is shown under the 魔力 label.
            DX.DrawString(x + 280, y + 20, "魔力：" + coin, DX.GetColor(255, 255, 255));
            playerunit.SpecDraw(x, y + 20);

        }
		//魔力丸表示
        public static void Player_MagicDraw(int x, int y) {
            playerunit.MagicDraw(x, y + 20);
        }
		//プレイヤーのHPあげる
        public static void PlayerHPUP(int number) {
            playerunit.HPUP(number);

        }
        public static void AllEnemyHPUP(int number) {
            foreach (var uni in unitList) {
                if (uni == playerunit) continue;

                // Only living non-player units gain hp.
                if (!uni.live) continue;
                uni.HPUP(number);
            }
        }
		//敵のステータスを描画
        public static void EnemyStatusDraw(int x, int y, int unitid) {
            foreach (var x2 in unitList) {
                // Draws only the first unit whose ID matches; an unknown ID draws nothing.
                if (x2.ID() != unitid)
                    continue;
                x2.Draw(x + 40, y);
                x2.StatusDraw(x, y + 20);
                break;
            }
        }
		//いまどこマウスがいるのか返す
        public static int Point() {

            int num = -1;
            // Scans every unit, including the player; if several report Point, the last one's ID
            // wins.
            foreach (var x in unitList) {
                if (x.Point()) {
                    num = x.ID();
                }
            }
            return num;
        }
		//ログボタンとやらはもう削除したらしい
        public static bool LogPoint()
        {
            return false;
        }
		//魔法ボタンとか
        public static bool MagPoint() {
            return magbutton.Point();
        }

        public static bool OptPoint() {
            return optbutton.Point();
        }
        public static bool LogClick()
        {
            return false;
        }
		//魔法ボタンのクリック
        public static bool Magclick() {
            return magbutton.Click();
        }
		//オプション
        public static bool Optclick() {
            return optbutton.Click();
        }
		//消えた機能（消してないとバグる）
        public static void LogLock()
        {
           
        }

        public static void MagLock() {
            magbutton.Lock();
        }

        public static void OptLock() {
            optbutton.Lock();
        }
		//消えた機能（消してないとバグる）
        public static void LogUnlock()
        {
           
        }

        public static void MagUnlock() {
            magbutton.Unlock();
        }

        public static void OptUnlock() {
            optbutton.Unlock();
        }
		//プレイヤーユニットの魔力レベルを上げる
        //魔法の名前はdictionaryクラスにかかれてる
        public static void PlayerMagic_LevelUp(string magicname) {
            playerunit.Magic_LevelUp(magicname);
        }
		//プレイヤーユニットの魔力レベルを下げる
        public static void PlayerMagic_LevelDown(string magicname) {
            playerunit.Magic_LevelDown(magicname);
        }
    }
}
