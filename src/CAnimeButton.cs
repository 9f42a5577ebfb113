/*
 * Draws a two-image button from CONTENTS.Graphic. It switches to the highlight image while the
 * mouse is over it or while it is locked, and dims it when dead. Draw records where the button was
 * drawn, and Point and Click test the mouse against that stored rectangle, so hit tests follow the
 * latest Draw call.
 */
using DxLibDLL;

namespace status10
{
    class CAnimeButton
    {
        int w, h;
        string nopoint_graphname;
        string point_graphname;
        /// <summary>
        /// Starting off-screen keeps Point and Click false until the first Draw, and Reset returns
        /// the hit box here.
        /// </summary>
        int x = -250, y = -250;
        bool reverse = false, locked = false, dead = false;

        public CAnimeButton(string nopoint_graphname,string point_graphname)
        {
            this.nopoint_graphname = nopoint_graphname;
            this.point_graphname = point_graphname;
            // The size of the non-highlight image sets the hit box for both images.
            DX.GetGraphSize(CONTENTS.Graphic[nopoint_graphname], out w, out h);
        }

        public void Draw(int x, int y)
        {
            // A dead button is drawn at half brightness and never shows the highlight image, even
            // when locked.
            if (this.dead) DX.SetDrawBright(128, 128, 128);
            if (!reverse)
            {
                if ((Cmouse.OnMouse(x, y, x + w, y + h) || this.locked) && !this.dead)
                    DX.DrawGraph(x, y, CONTENTS.Graphic[point_graphname], 1);
                else
                    DX.DrawGraph(x, y, CONTENTS.Graphic[nopoint_graphname], 1);
            }
            else
            {
                if ((Cmouse.OnMouse(x, y, x + w, y + h) || this.locked) && !this.dead)
                    DX.DrawTurnGraph(x, y, CONTENTS.Graphic[point_graphname], 1);
                else
                    DX.DrawTurnGraph(x, y, CONTENTS.Graphic[nopoint_graphname], 1);
            }
            this.x = x;
            this.y = y;
            if (this.dead) DX.SetDrawBright(256, 256, 256);
        }

        public bool Point()
        {
            if (Cmouse.OnMouse(this.x, this.y, this.x + w, this.y + h)) return true;
            else return false;
        }

        public void Reset()
        {
            this.x = -250;this.y = -250;
        }
        /// <summary>
        /// Nothing in this class clears reverse once it is set.
        /// </summary>
        public void Reverse()
        {
            this.reverse = true;
        }

        public bool Click()
        {
            if (Cmouse.OnMouse(this.x, this.y, this.x + w, this.y + h) && Cmouse.LeftClick())
                return true;
            else return false;
        }
        public void Lock()
        {
            locked = true;
        }
        public void Unlock()
        {
            locked = false;
        }
        public void Dead()
        {
            this.dead = true;
        }
        public void Recover()
        {
            this.dead = false;
        }
    }
}
