/*
 * Draws the volume screen and lets the player set BGM and sound-effect volume from 0 to 100. Both
 * values are kept in ./sound/volume.ini as two integer lines, BGM first. Each Draw call in which a
 * button is under the mouse with the left button held changes a value by one and rewrites the file
 * at once. BGM changes also pass the new level to SoundPlayer. Load_Option reads the file back,
 * creating it from the current values if it is absent.
 */
using System;
using System.IO;
using System.Linq;
using DxLibDLL;

namespace status10
{
    //設定クラス
    static class OptionSet
    {
        //描画
        //x,y:描画位置
        public static void Draw(int x,int y)
        {
            DX.DrawString(x, y, "ＢＧＭ音量", DX.GetColor(255, 255, 255));
            DX.DrawString(x, y+50, "効果音音量", DX.GetColor(255, 255, 255));
            BGM_downbutton.Draw(x + 70, y);
            // Tests the held state through GetMouseInput rather than a click, so holding the
            // button keeps stepping the volume by one on every Draw call.
            if (BGM_downbutton.Point() && (DX.GetMouseInput() & DX.MOUSE_INPUT_LEFT) != 0)
            { 
                bgm_volume=Math.Max(0,bgm_volume-1);
                SoundPlayer.ChangeVolume("BGM");
                Save_Option();
            }
            BGM_upbutton.Draw(x + 306, y);
            if (BGM_upbutton.Point() && (DX.GetMouseInput() & DX.MOUSE_INPUT_LEFT) != 0)
            {
                // Clamped to 100. Save_Option still runs when the value was already at a limit.
                bgm_volume= Math.Min(100, bgm_volume + 1); 
                SoundPlayer.ChangeVolume("BGM");
                Save_Option();
            }
            SE_downbutton.Draw(x + 70, y+50);
            if (SE_downbutton.Point() && (DX.GetMouseInput() & DX.MOUSE_INPUT_LEFT) != 0)
            {
                // Sound-effect changes are only saved; no SoundPlayer call is made here.
                se_volume = Math.Max(0, se_volume - 1);
                Save_Option();
            }
            SE_upbutton.Draw(x + 306, y+50);
            if (SE_upbutton.Point() && (DX.GetMouseInput() & DX.MOUSE_INPUT_LEFT) != 0)
            {
                se_volume = Math.Min(100, se_volume + 1);
                Save_Option();
            }
            // One green vertical line per volume unit, 2 px apart, growing a pixel taller every 5
            // units. At 100 the bar spans 200 px, and its last line is 19 px tall (99 / 5).
            for (int i = 0; i < bgm_volume; i++)
                DX.DrawLine(x + 100 + i * 2, y + 20 - i / 5, x + 100 + i * 2, y + 20, DX.GetColor(0, 255, 0));
            for (int i = 0; i < se_volume; i++)
                DX.DrawLine(x + 100 + i * 2, y + 70 - i / 5, x + 100 + i * 2, y + 70, DX.GetColor(0, 255, 0));

                
        }
        //音量の調整
        public static void Load_Option()
        {
            // A missing file is first written with the current values (100 and 100 unless
            // changed), so the read below finds a file.
            if (!File.Exists("./sound/volume.ini")) Save_Option();
            using (StreamReader sr = new StreamReader("./sound/volume.ini"))
            {
                string line;
                line = sr.ReadLine();
                // int.Parse throws FormatException on a non-numeric line and ArgumentNullException
                // when ReadLine hits the end of the file.
                bgm_volume = int.Parse(line);
                line = sr.ReadLine();
                se_volume = int.Parse(line);
            }

        }
        public static void Save_Option()
        {
            // StreamWriter replaces the whole file on each save.
            using (StreamWriter sw = new StreamWriter("./sound/volume.ini"))
            {
                sw.WriteLine(bgm_volume);
                sw.WriteLine(se_volume);
            }
        }
        static CAnimeButton BGM_downbutton = new CAnimeButton("左ボタン", "左ボタンP");
        static CAnimeButton BGM_upbutton = new CAnimeButton("右ボタン", "右ボタンP");
        static CAnimeButton SE_downbutton = new CAnimeButton("左ボタン", "左ボタンP");
        static CAnimeButton SE_upbutton = new CAnimeButton("右ボタン", "右ボタンP");
        /// <summary>
        /// Defaults used until Load_Option runs; they are also what a newly created file receives.
        /// </summary>
        public static int bgm_volume = 100;
        public static int se_volume = 100;
        
    }
}
