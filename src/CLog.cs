/*
 * Keeps a scrollback log in which each entry is a list of colored text fragments, and draws a
 * window of entries onto the screen. Add makes a one-fragment entry at once. Add_Paragraph
 * collects fragments into a pending list, which only becomes an entry when Add_Paragraph_BS is
 * called. Draw lays fragments out side by side, measuring them in Shift_JIS bytes at half the font
 * size per byte. It advances a shared line counter so that entries stack downward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DxLibDLL;

namespace status10
{
    /// <summary>
    /// Holds one fragment's text and color for CLog.
    /// </summary>
    class CLog_Tips
    {
        string TEXT;
        public string text
        {
            get
            {
                return this.TEXT;
            }
            set
            {
                this.TEXT = value;
            }
        }
        int COLOR;
        public int color
        {
            get
            {
                return this.COLOR;
            }
            set
            {
                this.COLOR = value;
            }
        }

        public CLog_Tips(string text,int color)
        {
            this.text = text;
            this.color = color;
        }
    }

    class CLog
    {
        //内包する
        List<List<CLog_Tips>> logs = new List<List<CLog_Tips>>();

        //現状入れているパラグラフ一時格納場所
        List<CLog_Tips> templogs = new List<CLog_Tips>();

        public void Add(string text)
        {
            this.Add(text, DX.GetColor(255, 255, 255));
        }
        public void Add(string text,int color)
        {
            CLog_Tips T = new CLog_Tips(text, color);
            List<CLog_Tips> TE = new List<CLog_Tips>();
            TE.Add(T);
            this.logs.Add(TE);
        }
        public void Add_Paragraph(string text)
        {
            this.Add_Paragraph(text, DX.GetColor(255, 255, 255));
        }
        public void Add_Paragraph(string text, int color)
        {
            CLog_Tips T = new CLog_Tips(text, color);
            this.templogs.Add(T);
        }
        public void Add_Paragraph_BS()
        {
            // The pending list itself is stored, so a fresh one is created afterwards to keep
            // later fragments out of the committed entry. Committing with nothing pending adds an
            // empty entry.
            this.logs.Add(templogs);
            this.templogs = new List<CLog_Tips>();
        }

        public void Clear()
        {
            // Pending fragments in templogs are not cleared here.
            logs.Clear();
        }


        public int Count()
        {
            return this.logs.Count;
        }

        /// <summary>
        /// A back_color of -1 draws plain text; any other value draws with that background color
        /// via DrawString_GetBack. row is the line width in bytes that the layout compares against.
        /// </summary>
        public void Draw(int screen_x, int screen_y, int col, int row, int back_color = -1,bool reverse = false,int start_col = 0)
        {
            start_col = Math.Max(start_col, 0);
            int rowcount = 0;
            Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");

            // Not reversed: draws from start_col + col - 1 down to start_col, so later entries
            // appear first. The upper end is clamped to the last index; the lower one is not.
            if(!reverse)
            {
                int v_last = Math.Min( start_col + col - 1 ,logs.Count-1);
                for (int v = v_last;v >= start_col;v--)
                {
                    int bytes = 0;
                    int rowbyte = 0;
                    for (int T_row = 0; T_row < logs[v].Count; T_row++)
                    {
                        if (back_color == -1) UTILITY.DrawString(screen_x + rowbyte * SYSTEM.FONT_SIZE / 2, screen_y + rowcount * SYSTEM.FONT_SIZE, UTILITY.BSstring(logs[v][T_row].text, row), logs[v][T_row].color);
                        else UTILITY.DrawString_GetBack(screen_x + rowbyte * SYSTEM.FONT_SIZE / 2, screen_y + rowcount * SYSTEM.FONT_SIZE, UTILITY.BSstring(logs[v][T_row].text, row), logs[v][T_row].color,back_color);
                        bytes += (sjisEnc.GetByteCount(logs[v][T_row].text));
                        rowbyte += (sjisEnc.GetByteCount(logs[v][T_row].text));
                        //改行対応
                        if (rowbyte > row && T_row != logs[v].Count - 1)
                        {
                            rowbyte = 0;
                            rowcount++;
                        }
                    }
                    // After each entry, lines are added for its total bytes at row*2 bytes per
                    // line, rounded up: 50 bytes with row 20 add ceil(50/40) = 2 lines.
                    rowcount += (int)Math.Ceiling((double)bytes / (row*2));
                }
            }
            else
            {
                // Reversed: draws oldest first from start_col to start_col + col - 1, with both
                // ends clamped to the entry count.
                int s = Math.Min(start_col, logs.Count);
                int v_last = Math.Min(start_col + col, logs.Count);

                for (int v = s; v < v_last; v++)
                {
                    int bytes = 0;
                    int rowbyte = 0;
                    for (int T_row = 0; T_row < logs[v].Count; T_row++)
                    {
                        if (back_color == -1) UTILITY.DrawString(screen_x + rowbyte * SYSTEM.FONT_SIZE / 2, screen_y + rowcount * SYSTEM.FONT_SIZE, UTILITY.BSstring(logs[v][T_row].text, row), logs[v][T_row].color);
                        else UTILITY.DrawString_GetBack(screen_x + rowbyte * SYSTEM.FONT_SIZE / 2, screen_y + rowcount * SYSTEM.FONT_SIZE, UTILITY.BSstring(logs[v][T_row].text, row), logs[v][T_row].color,back_color);
                        bytes += (sjisEnc.GetByteCount(logs[v][T_row].text));
                        rowbyte += (sjisEnc.GetByteCount(logs[v][T_row].text));
                        //改行対応
                        if (rowbyte > row && T_row != logs[v].Count - 1)
                        {
                            rowbyte = 0;
                            rowcount++;
                        }
                    }
                    rowcount += (int)Math.Ceiling((double)bytes / (row * 2));
                }
            }

        }

    }
}
