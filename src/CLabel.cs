/*
 * Draws a text label that changes color under the mouse and reports clicks inside its rectangle.
 * The text setter sizes that rectangle, and Draw records where the label was last drawn. Point,
 * Click and RightClick test the mouse against that stored position.
 */
using System;
using System.Linq;
using DxLibDLL;

namespace status10
{
    class CLabel
    {

        int w, h;
        string TEXT;
        int NOPOINT_COLOR, POINT_COLOR;
        int x = -250, y = -250;
        int cols = 1;

        public int nopoint_color
        {
            get
            {
                return this.NOPOINT_COLOR;
            }
            set
            {
                this.NOPOINT_COLOR = value;
            }
        }
        public int point_color
        {
            get
            {
                return this.POINT_COLOR;
            }
            set
            {
                this.POINT_COLOR = value;
            }
        }
        public string text
        {
            get
            {
                return this.TEXT;
            }
            set
            {
                this.TEXT = value;
                // Width assumes every character is one full font width. Multi-line text (cols
                // other than 1) is capped at 300 pixels wide and 24 high. So 5 characters at font
                // size 16 give 80 by 16, while two lines give a height of 24.
                this.w = text.Length * SYSTEM.FONT_SIZE;
                cols = UTILITY.StringCols(text);

                if (cols != 1) this.w = Math.Min(300, this.w);
                this.h = Math.Min(SYSTEM.FONT_SIZE * this.cols, 24);
            }
        }

        public CLabel(string text, int nopoint_color, int point_color)
        {
            this.nopoint_color = nopoint_color;
            this.point_color = point_color;
            this.text = text;
            this.w = text.Length * SYSTEM.FONT_SIZE;
            // The line count is taken by drawing the text at the starting position of -250,-250,
            // which is off-screen.
            cols = UTILITY.DrawString(x, y, text, point_color);
            if (cols != 1) this.w = Math.Min(300, this.w);
            this.h = Math.Min(SYSTEM.FONT_SIZE * this.cols, 24);
        }

        public void Draw(int x, int y)
        {
            // Hover is tested at the new coordinates, while Point and the click methods use the
            // stored ones, which this call updates afterwards.
            if (Cmouse.OnMouse(x, y, x + w, y + h))
            {
                cols = UTILITY.DrawString(x, y, text, point_color);
            }
            else
            {
                cols = UTILITY.DrawString(x, y, text, nopoint_color);
            }
            this.x = x;this.y = y;
        }

        public void Draw(int x,int y,int row)
        {
            // Only the drawn string is reformatted by row; the hit box keeps the size computed
            // from the unformatted text.
            string str = UTILITY.BSstring_tab(text, row, -1);
            if (Cmouse.OnMouse(x, y, x + w, y + h))
            {
                cols = UTILITY.DrawString(x, y, str, point_color);
            }
            else
            {
                cols = UTILITY.DrawString(x, y, str, nopoint_color);
            }
            this.x = x; this.y = y;
        }

        public bool Point()
        {
            if (Cmouse.OnMouse(this.x, this.y, this.x + w, this.y + h)) return true;
            else return false;
        }

        public bool Click()
        {
            if (Cmouse.OnMouse(this.x, this.y, this.x + w, this.y + h) && Cmouse.LeftClick())
            {
                
                return true;
            }
            else return false;
        }
        public bool RightClick()
        {
            if (Cmouse.OnMouse(this.x, this.y, this.x + w, this.y + h) && Cmouse.RightClick())
            {
                return true;
            }
            else return false;
        }
    }
}
