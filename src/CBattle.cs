/*
 * Simulates one fight between two units frame by frame and shows it. Exec wraps both Cunits in
 * CBattleUnits and runs startup magic once. Each frame it then applies burn damage every 20
 * frames, fires any magic whose Activate passes, and records each side's summed HP. It stops when
 * endcheck finds a side with no living unit, or at frame 1000. BattleDrawer owns the log, HP
 * history and flow log that Exec and the units share; HpLog is one HP sample. With drawing on,
 * Exec adds a pre-fight screen and a result screen; with it off, it runs headless under a
 * wall-clock cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DxLibDLL;

namespace status10
{
    //CBattle.Execの戻り値
    enum BattleResult
    {
        /// <summary>
        /// Only the win code is named; Exec also returns 2 (player loss or headless timeout), 3
        /// (draw), -1 (window closed or right-click), and in pre_battle the button choice 1 or -1.
        /// </summary>
        PLAYER_WIN = 1
    }

    class CBattle
    {
        /// <summary>
        /// Passed to Growth.Exec on every drawn frame; it stays null unless autobattleSet runs on a
        /// battle whose code is "begin".
        /// </summary>
        CBattle autobattle;
        string code;



        CAnimeButton logbutton = new CAnimeButton("ログボタン", "ログボタンP");
        CAnimeButton retbutton = new CAnimeButton("戻るボタン", "戻るボタンP");
        CAnimeButton eatbutton = new CAnimeButton("喰らうボタン", "喰らうボタンP");
        CAnimeButton backbutton = new CAnimeButton("左ボタン", "左ボタンP");
        CAnimeButton nextbutton = new CAnimeButton("右ボタン", "右ボタンP");
        int frame = 0;
        /// <summary>
        /// The enemy is added before the player, so in every per-frame loop the enemy's magic is
        /// evaluated first.
        /// </summary>
        List<CBattleUnit> unitList = new List<CBattleUnit>();
        BattleDrawer Drawer = new BattleDrawer();

        public CBattle(string code)
        {
            this.code = code;
        }

        public void FlowLogSet(CFlowLog flowLog)
        {
            Drawer.FlowLog(flowLog);
        }

        public void autobattleSet()
        {
            if (code == "begin") autobattle = new CBattle("");
        }

        /// <summary>
        /// Exec resets the instance, so one CBattle can run many fights. Side 0 (me) is treated as
        /// the player both in the HP log and in winner.
        /// </summary>
        public int Exec(Cunit me, Cunit you, bool pre_battle = false, bool drawing = true)
        {
            frame = 0;
            unitList.Clear();
            Drawer.hp_log.Clear();
            Drawer.drawing = drawing;

            CBattleUnit h = new CBattleUnit(me, 0, 0, Drawer, true, pre_battle);
            CBattleUnit m = new CBattleUnit(you, 1, 0, Drawer, true, pre_battle);
            unitList.Add(m);
            unitList.Add(h);


            // Pre-fight screen: a left click starts the simulation, while a right click or a
            // closed window returns -1 before any frame runs.
            while (drawing)
            {
                DX.ClearDrawScreen();
                CONTENTS.Update_Anime();
                Growth.Exec(autobattle);
                Drawer.PlayerStatusDraw(h, 0, 0);
                Drawer.PlayerStatusDraw(m, 300, 0);
                Drawer.FlowLogDraw(0, 460);
                if (Cmouse.LeftClick()) break;
                if (DX.ProcessMessage() == -1) return -1;
                DX.ScreenFlip();
                if (Cmouse.RightClick()) return -1;
            }

            double step = 0;
            // GetNowHiPerformanceCount counts microseconds, so the check below stops a headless
            // fight after 16500 of them have passed.
            if (!drawing) step = DX.GetNowHiPerformanceCount();

            // Cleared only after the pre-fight screen; that screen draws no battle log.
            Drawer.log.Clear();
            // 静寂 lasts 500 frames of one fight, and every fight starts unsilenced.
            CBattleMagic.SilenceCount = 0;
            CBattleMagic.Silenceuse = false;

            // Startup magic runs once before frame 1, in list order, and only for living units.
            for (int i = 0; i < unitList.Count; i++)
            {
                CBattleUnit unit = unitList[i];
                if (!unit.live) continue;
                foreach (CBattleMagic a in unit.Magic())
                {
                    if (a.startup)
                    {
                        a.StartUp(unit, unitList);
                    }
                }
            }
            // The frame-0 sample lets the graph start from the full totals. Negative HP is clamped
            // to 0, so an overkilled unit never pulls its side below zero.
            double ee = 0;
            double ef = 0;
            for (int i = 0; i < unitList.Count; i++)
            {
                CBattleUnit unit = unitList[i];
                if (!unit.live) continue;
                if (unit.jinei == 0) ee += Math.Max(0.0, unit.hp);
                else ef += Math.Max(0.0, unit.hp);
            }
            Drawer.HPLogAdd(frame, ee, ef);



            while (true)
            {
                frame++;
                // Silence ticks down one per frame and stops at 0.
                if (CBattleMagic.SilenceCount > 0) CBattleMagic.SilenceCount--;
                // Every 20th frame, each living unit loses HP equal to its 火傷 stack. For example,
                // a stack of 3 costs 3 HP at frames 20, 40, 60 and so on; this loop never lowers
                // the stack.
                if (frame % 20 == 0)
                {
                    foreach (CBattleUnit unit in unitList)
                    {
                        if (!unit.live) continue;
                        if (unit.Stack("火傷") > 0)
                        {
                            double d = unit.Stack("火傷");
                            unit.hp -= d;
                            Drawer.log.Add(unit.name + "は火傷で" + d + "ダメージ。");
                        }
                    }
                }
                // Units whose HP dropped to 0 earlier this frame still act here, because endcheck,
                // which clears live in this file, runs after all the magic.
                for (int i = 0; i < unitList.Count; i++)
                {
                    CBattleUnit unit = unitList[i];
                    if (!unit.live) continue;
                    foreach (CBattleMagic a in unit.Magic())
                    {
                        if (a.Activate(unit, unitList))
                        {
                            a.Use(unit, unitList);
                        }
                    }
                }

                double e = 0;
                double f = 0;
                for (int i = 0; i < unitList.Count; i++)
                {
                    CBattleUnit unit = unitList[i];
                    if (!unit.live) continue;
                    if (unit.jinei == 0) e += Math.Max(0.0, unit.hp);
                    else f += Math.Max(0.0, unit.hp);
                }
                Drawer.HPLogAdd(frame, e, f);
                // endcheck also applies revival and suffocation, so it must run every frame, after
                // the HP sample.
                if (endcheck()) break;
                // frame starts at 1, so the cap first hits at frame 1000; if both sides still
                // live, winner treats it as a draw unless 呪殺 decides it.
                if (frame % 1000 == 0) break;
                if (!drawing)
                {
                    double c = (DX.GetNowHiPerformanceCount() - step);
                    // A timeout returns 2 at once, without calling winner or adding any result
                    // line to the log.
                    if (c > 16500) { return 2; }
                }

            }
            // Called here only so its result lines are in the log for the screen below; the return
            // value is computed again at the end.
            winner();

            if (pre_battle) Drawer.log.Add("（あなたは考察を打ち切った）");

            int key = 0;
            int rowcount = 0;
            // Result screen: it shows the HP graph and the last 20 log lines until the player
            // clicks or picks a button.
            while (drawing)
            {
                DX.ClearDrawScreen();
                CONTENTS.Update_Anime();
                Growth.Exec(autobattle);
                Drawer.PlayerStatusDraw(h, 0, 0);
                Drawer.PlayerStatusDraw(m, 300, 0);
                Drawer.FlowLogDraw(0, 460);
                Drawer.HPLogDraw(0, 350);
                Drawer.BattleLogDraw(350, 200, 20, 40, false);
                logbutton.Draw(590, 200);
                // Log viewer: it loops until a right click and pages by 36 rows. For example, with
                // 100 lines, rowcount goes 0, 36, 72, and at 72 the next button hides because 100
                // is not more than 108.
                if (logbutton.Click())
                {
                    while (true)
                    {
                        if (DX.ProcessMessage() == -1) return -1;
                        DX.ClearDrawScreen();
                        Growth.Exec(autobattle);
                        CONTENTS.Update_Anime();
                        Drawer.FlowLogDraw(0, 460);
                        Drawer.HPLogDraw(0, 350);
                        // Rebuilt on every viewer frame from both units' magic, player first.
                        List<Chavemagic> magicList = new List<Chavemagic>();
                        magicList.AddRange(me.Magic());
                        magicList.AddRange(you.Magic());
                        MagicSet.BattleLogMode_DrawList(10, 0, 9, 10, 160, magicList);
                        int count = Drawer.log.Count();
                        if (rowcount > 0)
                        {
                            backbutton.Draw(320, 400);
                            if (backbutton.Click()) rowcount -= (40 - 4);
                        }
                        Drawer.BattleLogDraw(350, 10, (40 - 4), 40, true, rowcount);
                        if (count > rowcount + (40 - 4))
                        {
                            nextbutton.Draw(580, 400);
                            if (nextbutton.Click()) rowcount += (40 - 4);
                        }
                        if (Cmouse.RightClick()) break;
                        DX.ScreenFlip();
                    }
                }
                // Checked before the generic click test below, so a button click sets its own key
                // first.
                if (pre_battle)
                {
                    retbutton.Draw(590, 250);
                    if (retbutton.Click())
                    {
                        key = -1;
                        break;
                    }
                    eatbutton.Draw(590, 350);
                    if (eatbutton.Click())
                    {
                        key = 1;
                        break;
                    }
                }
                // Any other click leaves with key -1. This is the only way out when pre_battle is
                // false.
                if (Cmouse.LeftClick() || Cmouse.RightClick())
                {
                    key = -1;
                    break;
                }

                if (DX.ProcessMessage() == -1) return -1;
                DX.ScreenFlip();
                if (pre_battle && Cmouse.RightClick()) return -1;
            }

            // A pre-battle run returns the player's choice; any other run returns the fight
            // outcome from winner.
            if (pre_battle) return key;
            else return winner();
        }

        private void GetStack(CBattleUnit unit, string name, int level)
        {
            unit.AddStack(name, level);
        }

        /// <summary>
        /// Pass one checks each living unit. At 0 HP or less, a unit consumes one 復活 and returns to
        /// 1 HP (for example, -5 HP with 復活 2 becomes 1 HP with 復活 1); with no 復活 left, it dies. A
        /// 窒息 stack of 10 or more kills it even after a revive in the same pass. Pass two reports
        /// the end when either side has no living unit.
        /// </summary>
        private bool endcheck()
        {
            foreach (CBattleUnit unit in this.unitList)
            {
                if (!unit.live) continue;
                if (unit.hp <= 0)
                {
                    if (unit.Stack("復活") > 0)
                    {
                        unit.DownStack("復活", 1);
                        unit.hp = 1;
                        Drawer.log.Add(unit.name + "は復活。（復活：" + unit.Stack("復活") + ")");
                    }
                    else unit.live = false;
                }
                if (unit.Stack("窒息") >= 10)
                {
                    unit.live = false;
                    Drawer.log.Add(unit.name + "は窒息死した。");
                }
            }
            for (int i = 0; i < 2; i++)
            {
                bool b = false;
                foreach (CBattleUnit unit in this.unitList)
                {
                    if (unit.jinei != i) continue;
                    if (unit.live)
                    {
                        b = true;
                        break;
                    }
                }
                if (b == false) return true;
            }
            return false;
        }

        /// <summary>
        /// flg marks a side with a living unit. flg2 marks 呪殺, but only on units up to and
        /// including that side's first living one, because the loop breaks there. With both sides
        /// alive or both dead, the curse decides: equal flags give 3, enemy-only gives 2, and
        /// player-only gives 1. With exactly one side alive, that side wins.
        /// </summary>
        private int winner()
        {
            bool[] flg = new bool[2];
            bool[] flg2 = new bool[2];
            for (int jinei = 0; jinei < 2; jinei++)
            {
                bool b = false;
                flg2[jinei] = false;
                foreach (CBattleUnit unit in this.unitList)
                {
                    if (unit.jinei != jinei) continue;
                    if (unit.Magic("呪殺")) flg2[jinei] = true;
                    if (unit.live)
                    {
                        b = true;
                        break;
                    }
                }
                if (b == false) flg[jinei] = false; else flg[jinei] = true;
            }
            if (flg[0] == true && flg[1] == true)
            {
                if (flg2[0] == flg2[1])
                {
                    Drawer.log.Add("----あなたは死の傍に長く居すぎた。");
                    return 3;
                }
                else if (flg2[0] == false && flg2[1] == true)
                {
                    Drawer.log.Add("----あなたは死の傍に長く居すぎた。");
                    Drawer.log.Add("----呪いによりあなたは死んだ。");
                    return 2;
                }
                else
                {
                    Drawer.log.Add("----呪いにより勝利。");
                    return (int)BattleResult.PLAYER_WIN;
                }

            }
            if (flg[0] == false && flg[1] == true)
            {
                Drawer.log.Add("----あなたは死んだ。");
                return 2;
            }
            if (flg[0] == true && flg[1] == false)
            {
                Drawer.log.Add("----勝利。");
                return (int)BattleResult.PLAYER_WIN;
            }
            if (flg2[0] == flg2[1])
            {
                Drawer.log.Add("----相討ち。");
                return 3;
            }
            if (flg2[0] == false && flg2[1] == true)
            {
                Drawer.log.Add("----相討ち。");
                Drawer.log.Add("----呪いによりあなたは死んだ。");
                return 2;
            }
            Drawer.log.Add("----相討ち。");
            Drawer.log.Add("----呪いにより勝利。");
            return (int)BattleResult.PLAYER_WIN;
        }
    }

    class BattleDrawer
    {
        public CLog log = new CLog();
        CFlowLog flow_log;
        public List<HpLog> hp_log = new List<HpLog>();
        public bool drawing;

        public void FlowLog(CFlowLog Flow_log)
        {
            this.flow_log = Flow_log;
        }
        public void PlayerStatusDraw(CBattleUnit unit, int x, int y)
        {
            unit.StatusDraw(x, y);
        }
        public void PlayerIconDraw(CBattleUnit unit, int x, int y)
        {
            unit.IconDraw(x, y);
        }
        public void FlowLogDraw(int x, int y)
        {
            flow_log.Draw(x, y);
        }
        public void HPLogAdd(int frame, double player_hp, double enemy_hp)
        {
            hp_log.Add(new HpLog(frame, player_hp, enemy_hp));
        }

        /// <summary>
        /// Player bars rise from y and enemy bars fall from it, both scaled so the larger peak of
        /// either side is 100 px. Samples step 2 px while there are 290 or fewer; beyond that they
        /// share 580 px, so 1001 samples step about 0.58 px each. A sample whose integer x is odd
        /// is shifted 1 px right.
        /// </summary>
        public void HPLogDraw(int x, int y)
        {
            double a = 0.0;
            bool b = true;
            double playermax = 0;
            double enemymax = 0;
            foreach (HpLog hp in hp_log)
            {
                if (hp.player_hp > playermax) playermax = hp.player_hp;
                if (hp.enemy_hp > enemymax) enemymax = hp.enemy_hp;
            }
            double maxhp = Math.Max(enemymax, playermax);
            int i = 0;
            foreach (HpLog hp in hp_log)
            {
                if((int)a %2 !=0)
                {
                    i = 1;
                }
                int py = (int)Math.Max(hp.player_hp * 100 / maxhp, 0);
                DX.DrawLine(x + (int)a +i, y ,x + (int)a +i, y - py, DX.GetColor(128, 255, 0));
                // The labels are drawn only for the first sample, at its bar tips. One is
                // subtracted from the frame count because the frame-0 sample is included.
                if (b) UTILITY.DrawString_GetBack(x, y - py - SYSTEM.FONT_SIZE, "自HP　最大：" + (int)playermax + "　総フレーム数：" + (hp_log.Count-1), DX.GetColor(128, 255, 0), DX.GetColor(0, 0, 0));
                int ey = (int)Math.Max(hp.enemy_hp * 100 / maxhp, 0);
                DX.DrawLine(x + (int)a +i, y ,x + (int)a +i, y + ey, DX.GetColor(255, 128, 128));
                if(b) UTILITY.DrawString_GetBack(x, y + ey, "敵HP　最大：" + enemymax, DX.GetColor(255, 128, 128), DX.GetColor(0, 0, 0));
                if (hp_log.Count > 290)
                {
                    a += 580.0 / hp_log.Count;
                }
                else
                {
                    a += 2.0;
                }
                b = false;
                i = 0;
            }
        }
        /// <summary>
        /// Without reverse, it shows the newest col lines by starting at Count minus col; with
        /// reverse, it uses the caller's startcol for paging.
        /// </summary>
        public void BattleLogDraw(int x, int y, int col, int row, bool reverse, int startcol = 0)
        {
            if (!reverse) startcol = log.Count() - col;
            log.Draw(x, y, col, row, DX.GetColor(0, 0, 0), reverse,startcol);
        }
    }

    /// <summary>
    /// One graph point: each side's summed HP at one frame, with negative unit HP already clamped
    /// to 0.
    /// </summary>
    class HpLog
    {
        public int frame;
        public double player_hp;
        public double enemy_hp;
        public HpLog(int frame, double player_hp, double enemy_hp)
        {
            this.frame = frame;
            this.player_hp = player_hp;
            this.enemy_hp = enemy_hp;
        }
    }
}
