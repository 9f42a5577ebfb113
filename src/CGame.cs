/*
 * Runs the game's main screen from setup to the end. It seeds the starting magic and fills the
 * flow log with numbered guide messages, then loops once per frame to draw the screen and react to
 * input. Each frame, Screen_ModeChange updates the stored mode and target from clicks. Then either
 * the chosen target is fought through battle, or the panel for the current mode is drawn, where
 * picking a unit sets targetunitid for the next frame. A win marks the unit dead, grants coin and
 * strengthens the enemies, and the thirtieth win plays the ending and records the clear.
 */
using System;
using System.Collections.Generic;
using DxLibDLL;

namespace status10
{
    class CGame
    {
        /// <summary>
        /// Set to true only after the ending sequence that follows the thirtieth kill. Every other
        /// way out of Exec (battle results 2 or 3, or ProcessMessage returning -1) leaves it false,
        /// so its value separates a clear from the other exits.
        /// </summary>
        public bool end = false;

        CLog log_message = new CLog();    //戦闘ログ
        CLog log_system = new CLog();       //システムログ
        CFlowLog log_flow = new CFlowLog();

        List<List<UnitRoundRobin>> units = new List<List<UnitRoundRobin>>();
        List<EnemyRoundRobin> enemies = new List<EnemyRoundRobin>();

        CBattle battle;               //自分用のバトル
        /// <summary>
        /// In this class autobattle is only handed to Growth.Exec once per frame, while battle is
        /// the object run against the selected target.
        /// </summary>
        CBattle autobattle;           //相手用のバトル
               
        /// <summary>
        /// -1 means no target. It is set from UnitSet.DrawList while a panel is drawn, and reset to
        /// -1 after every battle frame and by a right-click in Screen_ModeChange.
        /// </summary>
        int targetunitid = -1;  
        /// <summary>
        /// The stored mode is one of 通常, 魔法, ログ or オプション, and only Screen_ModeChange changes it. 通常
        /// is the default and is drawn by the final else branch of the panel code.
        /// </summary>
        string mode = "通常";

        public void Exec()
        {
            // battle and MagicSet both receive the same log_flow instance that the loop draws
            // every frame, so they write into one shared flow log.
            battle = new CBattle("begin");
            autobattle = new CBattle("");
            MagicSet.flowLog = log_flow;
            battle.FlowLogSet(log_flow);

            battle.autobattleSet();
            // Seityou gets Growth.units and Growth.enemies by ref, so it may replace those lists.
            // The same call is repeated after every win, following Growth.Set.
            UnitSet.Seityou(ref Growth.units, ref Growth.enemies);

            SoundPlayer.SoundPlay("BGM");

            //初期化
            MagicSet.DoIdentify("術撃");

            
            // 術撃 is identified and later gained before any random picks. The number of random
            // identifications and gains comes from DIFFICULT.start_identify and start_gain, and a
            // count of zero or less skips its loop.
            for (int i = 0; i < DIFFICULT.start_identify; i++)
            {            
                MagicSet.RandomIdentify();
            }
            MagicSet.DoGain("術撃");

            for (int i = 0; i < DIFFICULT.start_gain; i++)
            {
                MagicSet.RandomGain();
            }

            

            //システムログ
            log_system.Add("実体を纏った30の死が襲ってくる。");
            log_system.Add("きみがやがて未来を見ると、");
            log_system.Add("　");
            log_system.Add("あたりはさびついた銀景色だ。");
            log_system.Add("辺境に漂う魔術の欠片。");
            log_system.Add("Hello _ World, My Caster.");
            log_system.Add("Hello,");
            log_system.Add("----------------------------------------");

            // text is reused for each guide entry: every block builds one long message by
            // concatenation and adds it to log_flow as a single entry.
            string text;

            text = "[　0　]　ようこそいらっしゃいました、マイキャスター。";
            text += "この書庫に眠るはすべて、古においてその名を馳せた魔法の数々。";
            text += "貴方様のために特別に私めが撰出したものでございます。";
            log_flow.Add(text);

            text = "[　1　]　マイキャスター、この書庫に並ぶ魔法は、魔術の理を識る者でなくば使えません。";
            text += "しかし、貴方様なら問題ない筈。どうぞご自由にこの書庫の魔法をお持ちください。";
            log_flow.Add(text);

            text = "[　2　]　マイキャスター、古代の魔法を我が物とするには、契約に多少の魔力を必要といたしましょう。";
            text += "また、これらの魔法は古代語で記述されています。";
            text += "貴方様の力があれば、解読も容易いでありましょうが、解読に使う魔力も幾許か余剰させておくと宜しいと存じます。";
            log_flow.Add(text);

            text = "[　3　]　マイキャスター、書庫に秘められたる魔法は百に及び、膨大でございます。";
            text += "もしも貴方様が、いずれの魔法を鑑定・また契約を行えばいいのかわからない、そのような時は、遣い魔を御使いください。";
            text += "貴方様ご自身で対象となる魔法を選ぶことはできませんが、遣い魔を通し、わずかな魔力を費やすのみで目的を達することができましょう。";
            log_flow.Add(text);

            text = "[　4　]　マイキャスター、お気をつけください。そちらに潜むは貴方様の死となります。";
            text += "貴方様が、もし自らの死に打ち克つことができたならば、貴方様はさらに強大な魔力を得られるでしょう。";
            text += "しかし、死んでしまえばそれまで、やり直しは利きません。自らの死を喰らうならば、充分な準備の元挑まれることを強くお願い申し上げます。";
            log_flow.Add(text);

            text = "[　5　]　マイキャスター、自らの死に対して考えもなしに喰らうに至るは、あまりにも無謀でございます。";
            text += "貴方様が自ら喰らうべき死を選択したのであるならば、挑むより先に、深い洞察を行うことになりましょう。";
            text += "しかし、鑑別が行われていない魔法について洞察を行うは、流石の貴方様も不可能でございます。";
            text += "鑑別が完全に済んでいない魔法を保持する者がいる際の推算は、鑑別の行われた魔法でのみ行われます。ゆめゆめご注意くださいませ。";
            log_flow.Add(text);

            text = "[　6　]　マイキャスター、貴方様の聡明な洞察により、古代魔法の正体を鑑別することなく識ることがあるかもしれません。";
            text += "そのような場合は、書庫の魔法書に、魔法名を記した栞をはさむことをお勧めいたします。";
            text += "この栞が在るのであるならば、貴方様が死を喰らうための洞察を行うときにも、明瞭に鑑別されたと同様の状態でその推算を為すことができましょう。";
            log_flow.Add(text);

            text = "[　7　]　マイキャスター、魔法には自らが振るうアクティブの魔法と、所持するのみで効果のあるパッシブの魔法がございます。";
            text += "アクティブの魔法は、貴方様がウェイトに記された時間分詠唱をすることで、繰り返し使用することができ、多種の魔法であっても同時に詠唱可能でございます。";
            text += "パッシブの魔法には、詠唱が不要である物も多いですが、詠唱が必要なものであっても一度詠唱を済ませれば、";
            text += "以後は詠唱することなくその効果が齎されることでしょう。";
            log_flow.Add(text);

            text = "[　8　]　マイキャスター、並の魔法使いであれば、一度に一つの魔法しか詠唱できないかもしれません。";
            text += "しかし、貴方様はその素晴らしい魔法の腕前をもって、多重詠唱を行うことができるでしょう。";
            text += "多重詠唱は、貴方様の複数の魔力機構が並列的に働いている状態。多くの魔法を唱えておられると、例え貴方様が麻痺など召されたとしても、";
            text += "通常より素早く体勢を整えなおすことができるのでございます。";
            log_flow.Add(text);

            text = "[　9　]　マイキャスター、貴方様は死を喰らい、より多くの魔力を手にすることができるでしょう。";
            text += "ですが、貴方様が強大になるほど、貴方様にとっての死の可能性も、より強大になることにご注意ください。";
            text += "伏し易き死を後回しにするなど、貴方様を取り巻く死をいかな順番で召し上がられるか、熟慮なされるとよろしいかと存じます。";
            log_flow.Add(text);

            text = "[　10　]　マイキャスター、お気をつけください。死に近づき長い刻を経たならば、やがて死に取り込まれてしまいます。";
            text += "貴方様はより早い時間で、おおよそ1000の刻を刻む前には決着をつけなければ、貴方様自身が死となってしまうでしょう。";
            text += "ですがあまりに慌てすぎて、相打ちとなってしまった場合にも、勿論貴方様は死んでしまいます。どうかご慎重にお願いいたします。";
            log_flow.Add(text);

            text = "[　11　]　マイキャスター、たとえば貴方様が氷の彫刻となってしまったり、夢の世界へ誘われたりすることがあるでしょう。";
            text += "しかし、これらは何らかの衝撃を受けることで完全に消え去ることとなります。たとえば眠りに落ちているときに、";
            text += "さらに眠りの槍で刺された場合においても、これは例外ではありません。よき眠りがありますよう。";
            log_flow.Add(text);

            text = "[　12　]　マイキャスター、貴方様を取り巻く死は、隙あらば貴方様を出し抜こうとして来るでしょう。";
            text += "さしもの貴方様も、多くの死が徘徊しているこのような場では、完全な注意は難しいと考えられます。";
            text += "それゆえ、貴方様が完全に同時に動いたように思ったとしても、実はほんの僅かに死の方が早く動くのです。ご留意ください。";
            log_flow.Add(text);

            text = "[　13　]　マイキャスター、冥府より多くの魑魅魍魎を呼ぶ術はご習得なされましたでしょうか。";
            text += "これら頼りになる下僕たちですが、残念ながら15体をも超えるほどの大所帯となりますと、維持することができません。";
            text += "ただし、貴方様が特別に強い力を与える竜の化身や貴方様の分身は、この制限にはかからないことでしょう。";
            log_flow.Add(text);

            text = "[　14　]　マイキャスター、風を切り一度に多くの行動を行うことは、貴方様を大変な有利へと導きます。";
            text += "しかしながら、貴方様の身体能力の限界により、一度に10回以上の連続攻撃を行うことは困難でしょう。";
            text += "もっとも、貴方様が死を克服した暁には、これまでとは比較にならぬ身体能力を得られましょうですがね。";
            log_flow.Add(text);

            // Set(0) is called only after all fifteen guide entries, [0] to [14], are in the log.
            // Entry [15] is added later, at the fifteenth kill.
            log_flow.Set(0);

            while (true)
            {


                //画面を初期化して、後はアップデートの為に必要なものを描く
                DX.ClearDrawScreen();
                // Screen_ModeChange runs before anything reads mode or targetunitid. A right-click
                // in this frame therefore clears a pending target before the battle branch below
                // can see it.
                CONTENTS.Update_Anime();
                Screen_ModeChange();
                Growth.Exec(autobattle);
                // This local copy hides the field for the rest of the loop body. The hover checks
                // below can change which panel is drawn in this frame only, while the stored mode
                // keeps its value for the next frame.
                String mode = this.mode;


                log_flow.Draw(0, 460);
                // If several checks are true, the last one wins: オプション over ログ over 魔法.
                if (UnitSet.MagPoint()) mode = "魔法";
                if (UnitSet.LogPoint()) mode = "ログ";
                if (UnitSet.OptPoint()) mode = "オプション";

                // Stays -1 when the target is already dead or when the first battle call does not
                // return 1. In those cases no win or loss handling follows and only the target is
                // cleared.
                int winlose = -1;

                //バトル
                if (targetunitid != -1)
                {
                    // A dead unit is fought again using the unit stored by SetBrokenUnit at its
                    // defeat, with the third argument false. The result is discarded, so fighting
                    // a defeated unit never changes kills, coin or enemy stats.
                    if (UnitSet.UnitByID(targetunitid).live == false)
                    {
                        battle.Exec(UnitSet.UnitByID(targetunitid).GetBrokenUnit(),
                                                UnitSet.UnitByID(targetunitid)
                                                , false, true);

                    }
                    else
                    {
                        // The first call passes true and only decides whether the second call,
                        // with false, runs at all. winlose comes only from that second call.
                        if (battle.Exec(UnitSet.PlayerUnit()
                                                                  , UnitSet.UnitByID(targetunitid)
                                                                  , true, true) == 1)
                        {
                            winlose = battle.Exec(UnitSet.PlayerUnit()
                                                                      , UnitSet.UnitByID(targetunitid)

                                                                      , false, true);
                        }

                        // Results 2 and 3 leave Exec at once, without the ending and without
                        // setting end.
                        if (winlose == 2 || winlose == 3)
                        {

                            return;

                        }

                        // On a player win the unit is marked dead before Icon is called, and
                        // kill_number grows by one. That count drives the messages at 15 and 30
                        // and is stored with the defeated unit below.
                        if (winlose == (int)BattleResult.PLAYER_WIN)
                        {
                            //敵ユニット処理
                            UnitSet.UnitByID(targetunitid).live = false;
                            UnitSet.UnitByID(targetunitid).Icon();

                            UnitSet.kill_number++;

                            //ちょっとしたメッセージ
                            if (UnitSet.kill_number == 15)
                            {
                                text = "[　15　]　マイキャスター、ついに半分もの死を我が身としたようでございますね。おめでとうございます。";
                                text += "貴方様の魔術も充実し、私めのような者の助言など、聴くに飽いてくる頃合と存じます。";
                                text += "貴方様ほどの力があれば、あと半分。不死を手にすることなど容易でありましょう。";
                                log_flow.Add(text);
                            }

                            //終了メッセージ
                            if (UnitSet.kill_number == 30)
                            {

                                SoundPlayer.SoundStop("BGM");

                                // The body ends in return, so this loop runs exactly once. Each
                                // WaitKey holds one panel on screen until a key is pressed.
                                while (true)
                                {
                                

                                    DX.DrawBox(100,200,500,300,DX.GetColor(0,0,0),1);
                                    DX.DrawString(220,210,"おめでとうございます、マイキャスター。",DX.GetColor(255,255,255));
                                    DX.DrawString(220, 240, "終に貴方様はすべての死を我が物とし、", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 270, "真なる不死族の仲間入りを果たされました。", DX.GetColor(255, 255, 255));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(100, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "最早貴方様を阻むものは何もございません。", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 240, "世界に散りばめられし無数の知識の結晶、", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 270, "貴方様ならば必ずや", DX.GetColor(255, 255, 255));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(100, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "　　赤　　　　　赤", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 240, "　　　　　赤　　　 　　　　赤", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 270, "　　　　　　　　　赤　　　", DX.GetColor(255, 0, 0));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    // The movie plays between the white and the red panels, and
                                    // again before the final panel.
                                    DX.PlayMovie("./sound/noize.wmv", 2, 0);
                                    DX.DrawBox(200, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "視界は暗転し、血の味が舌を染める。", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 240, "きみは疾り、", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 270, "書庫から出ようとするが、足が追いつかない。", DX.GetColor(255, 0, 0));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(200, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "能面のように、笑みを張り付かせた執事は、", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 240, "すでに不死を達したきみの身体から、", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 270, "肉を削ぐために、もう一度獲物を振り上げる。", DX.GetColor(255, 0, 0));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(200, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "マイキャスター。知っておられるでしょうか？", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 240, "我々のような、卑しい身の喰屍鬼にとって、", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 270, "不死者の肉は大いなる御馳走なのでございます。", DX.GetColor(255, 255, 255));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(200, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "我々の眷属も、間も無く貴方様の素晴らしい肉を", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 240, "その血肉と致す為、直ぐに集まって参ります。", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 270, "しかしどうか、ご安心ください。", DX.GetColor(255, 255, 255));
                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    DX.DrawBox(200, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                    DX.DrawString(220, 210, "貴方様は、すでに不死の身。", DX.GetColor(255, 255, 255));
                                    DX.DrawString(220, 240, "我々がいかにその肉を貪ろうとも、", DX.GetColor(255, 0, 0));
                                    DX.DrawString(220, 270, "永遠に尽きることはないのでございます！", DX.GetColor(255, 0, 0));
                                    DX.ScreenFlip();
                                    DX.WaitKey();
                                    DX.PlayMovie("./sound/noize.wmv", 2, 0);

                                    // The final panel's text depends only on the difficulty string
                                    // compared here.
                                    if (DIFFICULT.difficult == "ＴＮＰ")
                                    {
                                        DX.DrawBox(100, 200, 500, 300, DX.GetColor(0, 0, 0), 1); 
                                        DX.DrawString(220, 210, "", DX.GetColor(255, 255, 255));
                                        DX.DrawString(220, 240, "エンドコードは「09U9」だよ。", DX.GetColor(255, 255, 255));
                                        DX.DrawString(220, 270, "", DX.GetColor(255, 255, 255));
                                    }
                                    else
                                    { 
                                        DX.DrawBox(100, 200, 500, 300, DX.GetColor(0, 0, 0), 1);
                                        DX.DrawString(220, 210, "", DX.GetColor(255, 255, 255));
                                        DX.DrawString(220, 240, "おしまい", DX.GetColor(255, 255, 255));
                                        DX.DrawString(220, 270, "", DX.GetColor(255, 255, 255));
                                    }

                                    DX.ScreenFlip();
                                    DX.WaitKey();

                                    // The clear is recorded for the current difficulty and saved
                                    // before end is set. Exec then returns, so the unit storage
                                    // and reward code after this block never runs on the thirtieth
                                    // kill.
                                    CTitle.Clear(DIFFICULT.difficult);
                                    CTitle.Save_Clear();     
                        
                                    end = true;
                               
                                    return;

                                }
                            }
                            //未読処理
                            UnitSet.UnitByID(targetunitid).SetBrokenUnit(UnitSet.PlayerUnit()
                                                                                                        , UnitSet.kill_number);
                            // BGM stops while the jingle plays and restarts only after the key
                            // press that closes the reward panel.
                            SoundPlayer.SoundStop("BGM");
                            SoundPlayer.SoundPlay("ジングル");
                            // The break at the end makes this loop run once. It only groups the
                            // reward panel with the stat changes that follow a win.
                            while (true)
                            {
                                DX.DrawBox(200, 200, 400, 300, DX.GetColor(0, 0, 0), 1);
                                DX.DrawString(220, 220, "あなたは死に打ち克った。", DX.GetColor(255, 255, 255));
                                DX.DrawString(220, 250, "死はあなたの身体に取り込まれ、", DX.GetColor(255, 255, 255));
                                DX.DrawString(220, 270,DIFFICULT.getcoin+"の魔力を得ることができる。",DX.GetColor(255,255,255));

                                // Coin grows by the same DIFFICULT.getcoin shown in the panel line
                                // above. For example, with getcoin 5 and coin 12, coin becomes 17.
                                UnitSet.coin += DIFFICULT.getcoin;
                                DX.ScreenFlip();
                                // After each win the enemies grow first, then every enemy's HP
                                // rises by enemy_hpup. Growth.Set and Seityou then rebuild the
                                // growth lists with the same call used at startup.
                                UnitSet.EnemyGrowth();

                                //敵のHPを上昇
                                UnitSet.AllEnemyHPUP(DIFFICULT.enemy_hpup);
                                Growth.Set();
                                UnitSet.Seityou(ref Growth.units, ref Growth.enemies);

                                DX.WaitKey();
                         
                                SoundPlayer.SoundPlay("BGM");
                       
                                break;
                            }                         
                        }
                    }
                    // Cleared after every battle frame, whatever the outcome. The next frame
                    // returns to the panel branch unless a unit is picked again.
                    targetunitid = -1;
                }
                else
                {

                    //魔法モード
                    if (mode == "魔法")
                    {
                        // Every mode draws the unit list in the same place. A unit id returned
                        // here becomes the target that the battle branch handles on the next
                        // frame, and the click sound plays only when one was picked.
                        targetunitid = UnitSet.DrawList(400, 0, 5);
 
                        if(targetunitid != -1)
                            SoundPlayer.SoundPlay("カチ音");
                     
                        
                        UnitSet.PlayerDraw(0, 0);
                        // ID is treated as -1 when no unit is given by UnitSet.Point. That choice
                        // decides what the rest of this panel shows.
                        int ID = UnitSet.Point();

                        // Without a unit, null is passed in place of a unit's magic list.
                        if (ID != -1)
                            MagicSet.MagicMode_DrawList(0, 50, 3, 350, 200,
                                                                    UnitSet.UnitByID(ID).Magic());
                        else
                            MagicSet.MagicMode_DrawList(0, 50, 3, 350, 200,
                                                                  null);

                        // The random button is drawn only when there is no unit ID. Otherwise the
                        // same area shows that unit's status.
                        if (ID == -1)
                        {
                            MagicSet.RandButton_Draw(350, 415);
                        }
                        else
                        {
                            //敵ステータスの表示
                            //ユニットが選択されてればそのユニット
                            UnitSet.EnemyStatusDraw(350,200,ID);
                        }

                    }
                    else
                        //ログモード
                        if (mode == "ログ")
                        {
                            targetunitid = UnitSet.DrawList(400, 0, 5);

                            if (targetunitid != -1)
                                SoundPlayer.SoundPlay("カチ音");

                            UnitSet.PlayerDraw(0, 0);
                            UnitSet.Player_MagicDraw(0, 0);
                            // The system log filled at startup is drawn to the right of the
                            // player's panel.
                            log_system.Draw(350,200,20,20,-1,false,0);
                        }
                        else
                            //オプションモード
                            if (mode == "オプション")
                            {
                                targetunitid = UnitSet.DrawList(400, 0, 5);

                                if (targetunitid != -1)
                                    SoundPlayer.SoundPlay("カチ音");

                                UnitSet.PlayerDraw(0, 0);

                                // Apart from the shared unit list and player panel, the options
                                // screen draws only OptionSet.
                                OptionSet.Draw(10, 100);
                            }
                            else
                            {
                                // The default panel repeats the unit list and player drawing from
                                // the other modes before its own magic list.
                                targetunitid = UnitSet.DrawList(400, 0, 5);
                                if (targetunitid != -1)
                                    SoundPlayer.SoundPlay("カチ音");

                                UnitSet.PlayerDraw(0, 0);
                                UnitSet.Player_MagicDraw(0, 0);
                                int ID = UnitSet.Point();

                                // The gained-magic list is drawn, and can be clicked, only when
                                // there is no unit ID. Otherwise the area shows that unit's
                                // status, so levels cannot be changed while a unit ID is present.
                                if (ID == -1)
                                {
                                    DX.DrawString(400, 200, "獲得済の魔法",
                                                                    DX.GetColor(128, 255, 128));
                                    string name = MagicSet.DrawList(400, 200 + 12, 6,
                                                                                 350, 200 + 215);

                                    // A non-empty name from DrawList means a magic was clicked,
                                    // and its level is raised by one call.
                                    if (name != "")
                                    {
                                        UnitSet.PlayerMagic_LevelUp(name);
                                        SoundPlayer.SoundPlay("カチ音");
                                    }

                                    string name_tmp = MagicSet.RightClick();
                                
                                    // A non-empty name from MagicSet.RightClick lowers that
                                    // magic's level. The same frame can raise one magic and lower
                                    // another.
                                    if (name_tmp != "")
                                    {
                                        UnitSet.PlayerMagic_LevelDown(name_tmp);
                                        SoundPlayer.SoundPlay("カチ音");
                                    }
                                    
                                
                                }
                                else UnitSet.EnemyStatusDraw(350, 200, ID);
                            }    
                    
                }

                // A -1 from ProcessMessage leaves Exec before the flip, with end still false.
                if (DX.ProcessMessage() == -1)
                    return;

                // The flip comes last, so everything drawn in this frame appears together.
                DX.ScreenFlip();

            }
        }

        /// <summary>
        /// Turns clicks into the stored mode and target. A right-click resets to 通常 and clears the
        /// target only when there is something to cancel. Each of the three buttons toggles its own
        /// mode: clicked from another mode, it switches and locks that button while unlocking the
        /// other two; clicked again, it returns to 通常 and unlocks all three. The checks run in
        /// order, so a later click in the same frame overrides an earlier change.
        /// </summary>
        void Screen_ModeChange()
        {
            //モードチェンジ
            if (mode != "通常"
                || targetunitid != -1)
                if (Cmouse.RightClick())
                {
                    SoundPlayer.SoundPlay("ボタン音");
                    mode = "通常";
                    targetunitid = -1;
                    UnitSet.MagUnlock();
                    UnitSet.LogUnlock();
                    UnitSet.OptUnlock();
                }

            if (UnitSet.Magclick())
            {
                // Entering a mode plays カチ音, and leaving it back to 通常 plays ボタン音. The three
                // button blocks follow this same pattern.
                if (mode != "魔法")
                {
                    SoundPlayer.SoundPlay("カチ音");
                    mode = "魔法";
                    UnitSet.MagLock();
                    UnitSet.LogUnlock();
                    UnitSet.OptUnlock();
                }
                else
                {
                    SoundPlayer.SoundPlay("ボタン音");
                    mode = "通常";
                    UnitSet.MagUnlock();
                    UnitSet.LogUnlock();
                    UnitSet.OptUnlock();
                }
            }


            if (UnitSet.LogClick())
            {
                if (mode != "ログ")
                {
                    SoundPlayer.SoundPlay("カチ音");
                    mode = "ログ";
                    UnitSet.MagUnlock();
                    UnitSet.LogLock();
                    UnitSet.OptUnlock();
                }
                else
                {
                    SoundPlayer.SoundPlay("ボタン音");
                    mode = "通常";
                    UnitSet.MagUnlock();
                    UnitSet.LogUnlock();
                    UnitSet.OptUnlock();
                }
            }

            if (UnitSet.Optclick())
            {
                if (mode != "オプション")
                {
                    SoundPlayer.SoundPlay("カチ音");
                    mode = "オプション";
                    UnitSet.MagUnlock();
                    UnitSet.LogUnlock();
                    UnitSet.OptLock();
                }
                else
                {
                    SoundPlayer.SoundPlay("ボタン音");
                    mode = "通常";
                    UnitSet.MagUnlock();
                    UnitSet.LogUnlock();
                    UnitSet.OptUnlock();
                }
            }
            
        }




    }
}
