// A stand-in for the DX Library (DxLibDLL) that opens no window: it keeps what is drawn and
// prints it on `show`, reads the mouse from commands on standard input, and plays no sound or
// movie. It holds only the members that the game calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DxLibDLL
{
    /// <summary>
    /// Each draw call adds a line to a list: "x y #RRGGBB text" for a string, or "x y file
    /// cellx,celly" for an image. ScreenFlip copies that list as the shown frame and then takes the
    /// next mouse state from a queue filled by command lines, reading more lines only when the
    /// queue is empty.
    /// </summary>
    public static class DX
    {
        public const int TRUE = 1;
        public const int FALSE = 0;
        public const int ERROR = -1;
        public const int DX_SCREEN_BACK = -2;
        public const int MOUSE_INPUT_LEFT = 1;
        public const int MOUSE_INPUT_RIGHT = 2;
        public const int DX_PLAYTYPE_BACK = 1;
        public const int DX_PLAYTYPE_LOOP = 3;
        public const int DX_BLENDMODE_NOBLEND = 0;
        public const int DX_BLENDMODE_ALPHA = 1;

        const int ScreenW = 640, ScreenH = 480;

        class Graph
        {
            public string file;
            public int w, h, cellx, celly;
        }
        class Sound
        {
            public bool playing;
            public int volume = 255;
        }

        static Dictionary<int, Graph> graphs = new Dictionary<int, Graph>();
        static Dictionary<int, Sound> sounds = new Dictionary<int, Sound>();
        static int nexthandle = 1;
        static List<string> drawn = new List<string>();
        static List<string> shown = new List<string>();
        static Queue<int[]> frames = new Queue<int[]>();
        static int[] mouse = new int[3];     // x, y, buttons of the current frame
        static int[] last = new int[3];      // the last frame queued
        static bool closed = false;
        static int fontsize = 16;

        public static int DxLib_Init()
        {
            graphs.Clear();
            sounds.Clear();
            nexthandle = 1;
            drawn.Clear();
            shown.Clear();
            frames.Clear();
            mouse = new int[3];
            last = new int[3];
            closed = false;
            return 0;
        }
        public static int DxLib_End() { return 0; }
        public static int SetMainWindowText(string text) { return 0; }
        public static int ChangeWindowMode(int flag) { return 0; }
        public static int SetUseIMEFlag(int flag) { return 0; }
        public static int SetOutApplicationLogValidFlag(int flag) { return 0; }
        public static int SetDrawScreen(int screen) { return 0; }
        public static int SetMouseDispFlag(int flag) { return 0; }
        public static int SetFontSize(int size) { fontsize = size; return 0; }
        public static int SetFontThickness(int thickness) { return 0; }

        /// <summary>
        /// Gives -1 once standard input has ended, whereas DxLib gives -1 when its window is closed
        /// or an error occurs.
        /// </summary>
        public static int ProcessMessage()
        {
            return closed ? -1 : 0;
        }

        //画面
        public static int GetColor(int r, int g, int b)
        {
            return (r << 16) | (g << 8) | b;
        }
        public static int ClearDrawScreen()
        {
            drawn.Clear();
            return 0;
        }
        public static int ScreenFlip()
        {
            shown = new List<string>(drawn);
            if (frames.Count == 0) ReadCommands();
            if (frames.Count > 0) mouse = frames.Dequeue();
            return 0;
        }
        public static int DrawString(int x, int y, string text, int color)
        {
            int width = 0;
            foreach (char c in text) width += c < 0x80 ? fontsize / 2 : fontsize;
            if (width > 0 && OnScreen(x, y, width, fontsize))
                drawn.Add(x + " " + y + " #" + (color & 0xFFFFFF).ToString("X6") + " " + text);
            return 0;
        }
        public static int DrawGraph(int x, int y, int handle, int trans)
        {
            if (!graphs.ContainsKey(handle)) return -1;
            return DrawExtendGraph(x, y, x + graphs[handle].w, y + graphs[handle].h, handle, trans);
        }
        public static int DrawTurnGraph(int x, int y, int handle, int trans)
        {
            return DrawGraph(x, y, handle, trans);
        }
        public static int DrawExtendGraph(int x1, int y1, int x2, int y2, int handle, int trans)
        {
            if (!graphs.ContainsKey(handle)) return -1;
            Graph g = graphs[handle];
            if (OnScreen(x1, y1, x2 - x1, y2 - y1))
                drawn.Add(x1 + " " + y1 + " " + g.file + " " + g.cellx + "," + g.celly);
            return 0;
        }
        /// <summary>
        /// DrawBox and DrawLine add nothing to the drawn list here, so `show` never prints them,
        /// while DxLib draws them on the screen.
        /// </summary>
        public static int DrawBox(int x1, int y1, int x2, int y2, int color, int fill) { return 0; }
        public static int DrawLine(int x1, int y1, int x2, int y2, int color) { return 0; }
        public static int SetDrawBright(int r, int g, int b) { return 0; }
        public static int SetDrawBlendMode(int mode, int param) { return 0; }
        public static int SetTransColor(int r, int g, int b) { return 0; }

        static bool OnScreen(int x, int y, int w, int h)
        {
            return x < ScreenW && y < ScreenH && x + w > 0 && y + h > 0;
        }

        //画像
        public static int LoadGraph(string file)
        {
            // Only files that begin with the PNG signature get a handle here, and their size comes
            // from the IHDR width and height fields; DxLib also loads other formats such as BMP
            // and JPEG.
            if (!File.Exists(file)) return -1;
            byte[] head = new byte[24];
            using (var fs = File.OpenRead(file))
            {
                if (fs.Read(head, 0, 24) < 24) return -1;
            }
            byte[] sign = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            for (int i = 0; i < 8; i++)
                if (head[i] != sign[i]) return -1;
            var g = new Graph();
            g.file = file;
            g.w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
            g.h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
            graphs[nexthandle] = g;
            return nexthandle++;
        }
        public static int DerivationGraph(int srcx, int srcy, int w, int h, int handle)
        {
            if (!graphs.ContainsKey(handle) || w <= 0 || h <= 0) return -1;
            var g = new Graph();
            g.file = graphs[handle].file;
            g.w = w;
            g.h = h;
            g.cellx = srcx / w;
            g.celly = srcy / h;
            graphs[nexthandle] = g;
            return nexthandle++;
        }
        public static int GetGraphSize(int handle, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (!graphs.ContainsKey(handle)) return -1;
            w = graphs[handle].w;
            h = graphs[handle].h;
            return 0;
        }

        //音
        public static int LoadSoundMem(string file)
        {
            if (!File.Exists(file)) return -1;
            sounds[nexthandle] = new Sound();
            return nexthandle++;
        }
        public static int PlaySoundMem(int handle, int playtype, int topposition = TRUE)
        {
            if (!sounds.ContainsKey(handle)) return -1;
            sounds[handle].playing = true;
            return 0;
        }
        public static int StopSoundMem(int handle)
        {
            if (!sounds.ContainsKey(handle)) return -1;
            sounds[handle].playing = false;
            return 0;
        }
        public static int ChangeVolumeSoundMem(int volume, int handle)
        {
            if (!sounds.ContainsKey(handle)) return -1;
            sounds[handle].volume = volume;
            return 0;
        }
        public static int StopMusic() { return 0; }

        //動画は再生しない
        public static int GetMovieStateToGraph(int handle) { return 0; }
        public static int PlayMovie(string file, int scale, int cancel) { return 0; }
        public static int PlayMovieToGraph(int handle) { return 0; }
        public static int PauseMovieToGraph(int handle) { return 0; }
        public static int SeekMovieToGraph(int handle, int time) { return 0; }

        //時間
        public static int WaitKey() { return 0; }
        public static int WaitTimer(int ms)
        {
            Thread.Sleep(ms);
            return 0;
        }
        public static long GetNowHiPerformanceCount()
        {
            return Stopwatch.GetTimestamp() * 1000000 / Stopwatch.Frequency;
        }

        //マウス
        public static int GetMousePoint(out int x, out int y)
        {
            x = mouse[0];
            y = mouse[1];
            return 0;
        }
        public static int GetMouseInput()
        {
            return mouse[2];
        }

        static void Push(int x, int y, int buttons)
        {
            last = new int[] { x, y, buttons };
            frames.Enqueue(last);
        }

        // Reads command lines until one of them gives frames, or input ends.
        static void ReadCommands()
        {
            while (!closed && frames.Count == 0)
            {
                string line = Console.In.ReadLine();
                if (line == null)
                {
                    closed = true;
                    mouse = new int[] { mouse[0], mouse[1], 0 };
                    return;
                }
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int a = 0, b = 0;
                bool xy = w.Length == 3 && int.TryParse(w[1], out a) && int.TryParse(w[2], out b);
                if (w.Length == 0) continue;
                else if (w[0] == "move" && xy) Push(a, b, 0);
                else if ((w[0] == "click" || w[0] == "rclick") && xy)
                {
                    Push(a, b, 0);
                    Push(a, b, w[0] == "click" ? MOUSE_INPUT_LEFT : MOUSE_INPUT_RIGHT);
                    Push(a, b, 0);
                }
                else if (w[0] == "wait" && w.Length == 2 && int.TryParse(w[1], out a) && a >= 0)
                {
                    for (int i = 0; i < a; i++) Push(last[0], last[1], last[2]);
                }
                else if (w[0] == "show" && w.Length == 1)
                {
                    foreach (string s in shown) Console.Out.WriteLine(s);
                }
                else Console.Error.WriteLine("unknown command: " + line);
            }
        }
    }
}
