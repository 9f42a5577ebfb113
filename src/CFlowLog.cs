/*
 * Scrolls one log entry at a time to the left as a ticker, one pixel per Draw call. When the
 * offset falls below minus the text's estimated width, or the text is clicked, newLoad swaps in a
 * random entry starting again from x = 640. Set chooses an entry by index instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DxLibDLL;

namespace status10
{
    class CFlowLog
    {
        List<string> logs = new List<string>();

        CLabel label;
        int nowx = 0,maxx = 0;
        int loadnumber = 0;

        public void Clear()
        {
            logs.Clear();
            this.nowx = 640;
            this.loadnumber = 0;
        }
        public void Add(string text)
        {
            this.logs.Add(text);
        }

        /// <summary>
        /// With no entry after Clear, the old text starts again at the right edge.
        /// </summary>
        void newLoad()
        {
            if (logs.Count == 0) { nowx = 640; return; }
            loadnumber = SYSTEM.rand.Next(logs.Count);
            Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
            // The width estimate is Shift_JIS bytes times half the font size: 10 bytes at a font
            // size of 16 gives 80, so the text restarts once nowx drops below -80.
            maxx = Math.Max(0, sjisEnc.GetByteCount(logs[loadnumber]) * SYSTEM.FONT_SIZE / 2);
            nowx = 640;
            label = new CLabel(logs[loadnumber], DX.GetColor(255, 255, 255), DX.GetColor(255, 255, 0));
        }
        public void Set(int number)
        {
            loadnumber = number;
            Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
            maxx = Math.Max(0, sjisEnc.GetByteCount(logs[loadnumber]) * SYSTEM.FONT_SIZE / 2);
            nowx = 640;
            label = new CLabel(logs[loadnumber], DX.GetColor(255, 255, 255), DX.GetColor(255, 255, 0)) ;
        }

        /// <summary>
        /// label is only created by Set or newLoad, so one of them must run before the first Draw.
        /// </summary>
        public void Draw(int screen_x, int screen_y)
        {
            nowx--;
            if (nowx < -maxx)
            {
                newLoad();
            }

            label.Draw(screen_x + nowx, screen_y);
            if (label.Click())
            {
                SoundPlayer.SoundPlay("識別音");
                newLoad();
            }
        }
    }
}
