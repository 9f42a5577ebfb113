/*
 * Runs the title screen where the player picks one of eight difficulty modes, and keeps the
 * per-mode clear flags in a static array that is stored in an encrypted file. Exec first calls
 * Load_Clear, then loops one frame at a time: it draws the background, moves each button along x
 * with a small spring-like motion, and shows a mode's description while the pointer is over its
 * button. Clicking a button returns that mode's name to the caller. Clear only sets a flag in
 * memory, and only Save_Clear writes the flags to disk.
 */
using System;
using System.Linq;
using System.IO;
using DxLibDLL;

namespace status10
{
    class CTitle
    {
        /// <summary>
        /// The buttons are static, so every CTitle instance shares them. Index i of now_x, now_vx
        /// and clear belongs to one button: 0 Easy, 1 Normal, 2 Hard, 3 Muri, 4 TNP, 5 AllIdentify,
        /// 6 AllGain, 7 Inflation.
        /// </summary>
        static CAnimeButton Easy = new CAnimeButton("タイトルイージー","タイトルイージー");
        static CAnimeButton Normal = new CAnimeButton("タイトルノーマル","タイトルノーマル");
        static CAnimeButton Hard = new CAnimeButton("タイトルハード","タイトルハード");
        static CAnimeButton Muri = new CAnimeButton("タイトルむりだろ","タイトルむりだろ");
        static CAnimeButton TNP = new CAnimeButton("タイトルＴＮＰ","タイトルＴＮＰ");
        static CAnimeButton AllIdentify = new CAnimeButton("タイトル全鑑定","タイトル全鑑定");
        static CAnimeButton AllGain = new CAnimeButton("タイトル全取得", "タイトル全取得");
        static CAnimeButton Inflation = new CAnimeButton("タイトルインフレ", "タイトルインフレ");

        /// <summary>
        /// Horizontal offset in pixels (kept between 0 and 70) and its speed for each button. These
        /// are per instance, so a new CTitle starts with every button at rest.
        /// </summary>
        double[] now_x = new double[8];
        double[] now_vx = new double[8];

        //クリア情報
        static bool[] clear = new bool[8];

        const string sSecretKey = "/dat.dat";

        //データの保存先
        static string filepath = "./sound/dat.dat";

        /// <summary>
        /// Returns the name of the clicked mode, using the same strings that Clear accepts. It
        /// returns an empty string if the window's message processing reports -1 before any click.
        /// </summary>
        public string Exec()
        {
            SoundPlayer.SoundPlay("タイトル");

            // Speed in pixels per frame while a button is hovered. At 2.5 a button reaches the
            // 70-pixel cap from 0 in 28 frames.
            double jump_power = 2.5;

            //データ読み込み
            Load_Clear();

            while(true)
            {
                DX.ClearDrawScreen();
                // Animation state is advanced before anything is drawn, so this frame's graphics
                // use the updated state.
                CONTENTS.Update_Anime();
                DX.DrawGraph(0, 0, CONTENTS.Graphic["タイトル"], 1);


                // Moves all eight offsets, including those of buttons hidden this frame. A hidden
                // button's speed only ever falls, so its offset stays at 0.
                for(int i = 0; i < 8; i++)
                {
                    now_x[i] += now_vx[i];
                    // Clamping keeps the button within 70 pixels of its home position, even though
                    // the speed can keep growing past either end.
                    if ( now_x[i] > 70 ) now_x[i] = 70;
                    if ( now_x[i] < 0 ) now_x[i] = 0;

                    // Acts as gravity. With no hover, the speed drops 0.1 per frame, so a button
                    // at 70 falls back about 0.1, 0.2, 0.3… pixels per frame and reaches 0 after
                    // roughly 37 frames.
                    now_vx[i] -= 0.1;
                }

                //クリア済みならば星を表示する
                if ( clear[0] == true ) DX.DrawGraph(10 + (int)now_x[0],10,CONTENTS.Graphic["星"],1);
                // The star at 10+offset and the button at 60+offset share one offset, so the star
                // moves with its button. Click is tested before Point, so a click wins over the
                // hover description.
                Easy.Draw(60 + (int)now_x[0],10);
                if ( Easy.Click() == true )
                {
                    SoundPlayer.SoundPlay("カチ音");
                    // Returning here skips the ScreenFlip at the end of the loop, so the rest of
                    // this frame is never shown.
                    return "イージー";
                }
                else if ( Easy.Point() == true )
                {
                    // The speed is set to jump_power again every hovered frame, so the button
                    // keeps rising until it reaches the cap. Every hover description is drawn at
                    // the same spot, starting at (270,20).
                    now_vx[0] = Math.Max(0,now_vx[0]);
                    now_vx[0] = jump_power;
                    DX.DrawString(270,20,"難易度：EASY",DX.GetColor(255,255,255));
                    DX.DrawString(270,32,"簡単です。クリア時におまけの解禁がありません。",DX.GetColor(255,255,255));
                    DX.DrawString(270,58,"初期魔力：40 / 勝利時獲得魔力：10",DX.GetColor(255,255,255));
                    DX.DrawString(270,70,"鑑定コスト2 or 3 / 獲得コスト2 or 7",DX.GetColor(255,255,255));
                    DX.DrawString(270,82,"敵HP上昇：0 / HP上昇コスト：5",DX.GetColor(255,255,255));
                }
                else now_vx[0] = Math.Min(0,now_vx[0]);

                if ( clear[1] == true ) DX.DrawGraph(10+ (int)now_x[1],50,CONTENTS.Graphic["星"],1);
                Normal.Draw(60+ (int)now_x[1],50);
                if ( Normal.Click() == true )
                {
                    SoundPlayer.SoundPlay("カチ音");
                    return "ノーマル";
                }
                else if ( Normal.Point() == true )
                {
                    now_vx[1] = Math.Max(0,now_vx[1]);
                    now_vx[1] = jump_power;
                    DX.DrawString(270,20,"難易度：普通",DX.GetColor(255,255,255));
                    DX.DrawString(270,32,"普通くらい。",DX.GetColor(255,255,255));
                    DX.DrawString(270,58,"初期魔力：40 / 勝利時獲得魔力：8",DX.GetColor(255,255,255));
                    DX.DrawString(270,70,"鑑定コスト2 or 3 / 獲得コスト2 or 7",DX.GetColor(255,255,255));
                    DX.DrawString(270,82,"敵HP上昇：50 / HP上昇コスト：5",DX.GetColor(255,255,255));
                }
                else now_vx[1] = Math.Min(0,now_vx[1]);

                if ( clear[2] == true ) DX.DrawGraph(10+ (int)now_x[2],90,CONTENTS.Graphic["星"],1);
                Hard.Draw(60+ (int)now_x[2],90);
                if ( Hard.Click() == true )
                {
                    SoundPlayer.SoundPlay("カチ音");
                    return "ハード";
                }
                else if ( Hard.Point() == true )
                {
                    now_vx[2] = Math.Max(0,now_vx[2]);
                    now_vx[2] = jump_power;
                    DX.DrawString(270,20,"難易度：HARD",DX.GetColor(255,255,255));
                    DX.DrawString(270,32,"かなり難しいです。",DX.GetColor(255,255,255));
                    DX.DrawString(270,58,"初期魔力：40 / 勝利時獲得魔力：7",DX.GetColor(255,255,255));
                    DX.DrawString(270,70,"鑑定コスト2 or 3 / 獲得コスト2 or 7",DX.GetColor(255,255,255));
                    DX.DrawString(270,82,"敵HP上昇：75 / HP上昇コスト：5",DX.GetColor(255,255,255));
                }
                else now_vx[2] = Math.Min(0,now_vx[2]);

                // TNP sits at y=170 under index 4 and is always visible. Muri (index 3) takes the
                // y=130 slot above it but may be hidden.
                if ( clear[4] == true ) DX.DrawGraph(10+ (int)now_x[4],170,CONTENTS.Graphic["星"],1);
                TNP.Draw(60+ (int)now_x[4],170);
                if ( TNP.Click() == true )
                {
                    SoundPlayer.SoundPlay("カチ音");
                    return "ＴＮＰ";
                }
                else if ( TNP.Point() == true )
                {
                    now_vx[4] = Math.Max(0,now_vx[4]);
                    now_vx[4] = jump_power;
                    DX.DrawString(270,20,"難易度：TNP準拠",DX.GetColor(255,255,255));
                    DX.DrawString(270,32,"このゲームが最初に公表されたときの難易度です。",DX.GetColor(255,255,255));
                    DX.DrawString(270,44,"あまりに難しすぎて各方面から大いなる不満が爆発しました。",DX.GetColor(255,255,255));
                    DX.DrawString(270,58,"初期魔力：20 / 勝利時獲得魔力：3",DX.GetColor(255,255,255));
                    DX.DrawString(270,70,"鑑定コスト1 or 3 / 獲得コスト1 or 7",DX.GetColor(255,255,255));
                    DX.DrawString(270,82,"敵HP上昇：50 / HP上昇コスト：5",DX.GetColor(255,255,255));
                }
                else now_vx[4] = Math.Min(0,now_vx[4]);


                // Muri, AllIdentify, AllGain and Inflation appear only after Normal, Hard or TNP
                // has been cleared. Clearing Easy alone does not show them.
                if ( clear[1] == true || clear[2] == true || clear[4] == true )
                {
                    if ( clear[3] == true ) DX.DrawGraph(10+ (int)now_x[3],130,CONTENTS.Graphic["星"],1);
                    Muri.Draw(60+ (int)now_x[3],130);
                    if ( Muri.Click() == true )
                    {
                        SoundPlayer.SoundPlay("カチ音");
                        return "むりだろ";
                    }
                    else if ( Muri.Point() == true )
                    {
                        now_vx[3] = Math.Max(0,now_vx[3]);
                        now_vx[3] = jump_power;
                        DX.DrawString(270,20,"難易度：むりだろ",DX.GetColor(255,255,255));
                        DX.DrawString(270,32,"むりだし",DX.GetColor(255,255,255));
                        DX.DrawString(270,58,"初期魔力：40 / 勝利時獲得魔力：6",DX.GetColor(255,255,255));
                        DX.DrawString(270,70,"鑑定コスト2 or 3 / 獲得コスト2 or 7",DX.GetColor(255,255,255));
                        DX.DrawString(270,82,"敵HP上昇：100 / HP上昇コスト：5",DX.GetColor(255,255,255));
                    }
                    else now_vx[3] = Math.Min(0,now_vx[3]);

                    if ( clear[5] == true ) DX.DrawGraph(10+ (int)now_x[5],210,CONTENTS.Graphic["星"],1);
                    AllIdentify.Draw(60+ (int)now_x[5],210);
                    if ( AllIdentify.Click() == true )
                    {
                        SoundPlayer.SoundPlay("カチ音");
                        return "全鑑定";
                    }
                    else if ( AllIdentify.Point() == true )
                    {
                        now_vx[5] = Math.Max(0,now_vx[5]);
                        now_vx[5] = jump_power;
                        DX.DrawString(270,20,"難易度：全鑑定",DX.GetColor(255,255,255));
                        DX.DrawString(270,32,"魔法がすべて鑑定されている状態で始まります。",DX.GetColor(255,255,255));
                        DX.DrawString(270,44,"ただし敵を倒しても魔力が獲得できません。",DX.GetColor(255,255,255));
                        DX.DrawString(270,58,"初期魔力：30 / 勝利時獲得魔力：0",DX.GetColor(255,255,255));
                        DX.DrawString(270,70,"鑑定コストnone / 獲得コスト1 or 3",DX.GetColor(255,255,255));
                        DX.DrawString(270,82,"敵HP上昇：50 / HP上昇コスト：2",DX.GetColor(255,255,255));

                    }
                    else now_vx[5] = Math.Min(0,now_vx[5]);

                    if ( clear[6] == true ) DX.DrawGraph(10+ (int)now_x[6],250,CONTENTS.Graphic["星"],1);
                    AllGain.Draw(60+ (int)now_x[6],250);
                    if ( AllGain.Click() == true )
                    {
                        SoundPlayer.SoundPlay("カチ音");
                        return "全取得";
                    }
                    else if ( AllGain.Point() == true )
                    {
                        now_vx[6] = Math.Max(0,now_vx[6]);
                        now_vx[6] = jump_power;
                        DX.DrawString(270,20,"難易度：全取得",DX.GetColor(255,255,255));
                        DX.DrawString(270,32,"魔法がすべて取得されている状態で始まります。",DX.GetColor(255,255,255));
                        DX.DrawString(270,44,"ただし敵を倒しても魔力が獲得できません。",DX.GetColor(255,255,255));
                        DX.DrawString(270,58,"初期魔力：50 / 勝利時獲得魔力：0",DX.GetColor(255,255,255));
                        DX.DrawString(270,70,"鑑定コスト1 or 2 / 獲得コストnone",DX.GetColor(255,255,255));
                        DX.DrawString(270,82,"敵HP上昇：50 / HP上昇コスト：2",DX.GetColor(255,255,255));

                    }
                    else now_vx[6] = Math.Min(0,now_vx[6]);

                    if ( clear[7] == true ) DX.DrawGraph(10+ (int)now_x[7],290,CONTENTS.Graphic["星"],1);
                    Inflation.Draw(60+ (int)now_x[7],290);
                    if ( Inflation.Click() == true )
                    {
                        SoundPlayer.SoundPlay("カチ音");
                        return "インフレ";
                    }
                    else if ( Inflation.Point() == true )
                    {
                        now_vx[7] = Math.Max(0,now_vx[7]);
                        now_vx[7] = jump_power;
                        DX.DrawString(270,20,"難易度：インフレ",DX.GetColor(255,255,255));
                        DX.DrawString(270,32,"HPが大量に増えます。",DX.GetColor(255,255,255));
                        DX.DrawString(270,58,"初期魔力：200 / 勝利時獲得魔力：50",DX.GetColor(255,255,255));
                        DX.DrawString(270,70,"鑑定コスト10 or 15 / 獲得コスト10 or 50",DX.GetColor(255,255,255));
                        DX.DrawString(270,82,"敵HP上昇：500 / HP上昇コスト：1",DX.GetColor(255,255,255));

                    }
                    else now_vx[7] = Math.Min(0,now_vx[7]);

                }

                // A return value of -1 from ProcessMessage ends the loop, and Exec then returns an
                // empty string instead of a mode name.
                if ( DX.ProcessMessage() == -1 ) break;
                DX.ScreenFlip();
            }
            return "";
        }

        /// <summary>
        /// Maps a mode name to its flag. An unknown name changes nothing, and repeating a name
        /// leaves the flag true. The change stays in memory until Save_Clear runs.
        /// </summary>
        public static void Clear(string name)
        {
            if ( name == "イージー" ) clear[0] = true;
            if ( name == "ノーマル" ) clear[1] = true;
            if ( name == "ハード" ) clear[2] = true;
            if ( name == "むりだろ" ) clear[3] = true;
            if ( name == "ＴＮＰ" ) clear[4] = true;
            if ( name == "全鑑定" ) clear[5] = true;
            if ( name == "全取得" ) clear[6] = true;
            if ( name == "インフレ" ) clear[7] = true;
        }
        //------------------------------------------------------------------------------

        //クリア情報の読み込み
        public static void Load_Clear()
        {
            //file存在チェック
            if(File.Exists(filepath) == false)
            {
            	// If the file is missing, it is first created from the current in-memory flags.
            	// Those are all false unless Clear ran earlier.
            	Save_Clear();
            }
            //復号
            UTILITY.DecryptFile(filepath,"./sound/dattemp.dat");

            // Reads exactly eight lines from the decrypted temp copy, in index order, matching the
            // order Save_Clear writes them.
            using (StreamReader sr = new StreamReader("./sound/dattemp.dat"))
            {
                for ( int i = 0 ; i < 8 ; i++ )
                {
                    string read = sr.ReadLine();
                    // bool.Parse accepts only "True" or "False", in any letter case and with
                    // surrounding whitespace allowed. A short file gives a null line, and
                    // bool.Parse then throws, so the file must keep all eight lines.
                    clear[i] = bool.Parse(read);
                }
                sr.Close();
            }
            // The stored file is rewritten from the temp copy through UTILITY.EncryptFile, and the
            // plaintext temp file is then removed.
            UTILITY.EncryptFile("./sound/dattemp.dat",filepath);
            File.Delete("./sound/dattemp.dat");
        }
        //クリア情報の保存
        public static void Save_Clear()
        {
            //一時ファイルとして復号化後のデータを出力する
            using (StreamWriter sw = new StreamWriter("./sound/dattemp.dat"))
            {
                // Writes one line per flag, in the same index order that Load_Clear reads.
                for ( int i = 0 ; i < 8 ; i++ )
                {
                    // WriteLine(bool) writes "True" or "False", which is the form bool.Parse reads
                    // back in Load_Clear.
                    sw.WriteLine(clear[i]);
                }
                // The writer is closed here, before the temp file is encrypted, so all eight lines
                // are flushed to disk first.
                sw.Close();
            }
            //一時ファイルのデータを暗号化し書き込む
            UTILITY.EncryptFile("./sound/dattemp.dat",filepath);
            //一時ファイルを削除する
            File.Delete("./sound/dattemp.dat");
        }
    }
}
