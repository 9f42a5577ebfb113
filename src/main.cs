/*
 * Starts the program by opening a windowed DxLib screen, loading options and running the title
 * screen to pick a difficulty. It then plays CGame rounds until one reports end or the window is
 * closed. Between rounds it stops the BGM sound, plays a movie that a left click can skip, and
 * resets the shared static sets before the next CGame is built.
 */
using System;
using DxLibDLL;

namespace status10
{
    class main
    {
        static void Main()
        {
            // Makes Shift_JIS available to Encoding.GetEncoding, which UTILITY uses to measure
            // text width.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            DX.SetMainWindowText("魔法百撰") ;
            DX.ChangeWindowMode(DX.TRUE) ;
            DX.SetUseIMEFlag(DX.TRUE) ;
            DX.SetOutApplicationLogValidFlag(DX.FALSE) ;
            if(DX.DxLib_Init() == DX.ERROR)
            {
                return;
            }
            DX.SetUseIMEFlag(DX.TRUE) ;
            DX.SetDrawScreen(DX.DX_SCREEN_BACK) ;
            DX.SetMouseDispFlag(DX.TRUE);
            DX.SetFontSize(SYSTEM.FONT_SIZE);
            DX.SetFontThickness(SYSTEM.FONT_THICKNESS);

            OptionSet.Load_Option();

            int MovieGraphic= DX.LoadGraph( "./sound/noize.wmv");

            CTitle Title = new CTitle();
            string next = Title.Exec () ;
            DIFFICULT.SetDifficult (next);
            SoundPlayer.SoundStop("タイトル");
            // An empty result from the title skips the game loop and goes straight to DxLib_End.
            if (next != "")
            {
                while (true)
                {
                    CGame Enter = new CGame();
                    Enter.Exec();

                    if (Enter.end == true || DX.ProcessMessage() == -1)
                    {
                        break;
                    }
                    SoundPlayer.SoundStop("BGM");

                    DX.SeekMovieToGraph(MovieGraphic, 0);
                    DX.PlayMovieToGraph(MovieGraphic);

                    // A movie state of 1 means it is still playing; each pass draws the frame
                    // stretched to 640x480 and waits 17 ms, about 60 frames a second.
                    while (DX.ProcessMessage() == 0 && DX.GetMovieStateToGraph(MovieGraphic) == 1)
                    {
                        DX.DrawExtendGraph(0, 0, 640, 480, MovieGraphic, DX.FALSE);
                        DX.WaitTimer(17); 
                        DX.ScreenFlip();
                        if(Cmouse.LeftClick())
                        {
                            break;
                        }
                    }
                    DX.PauseMovieToGraph(MovieGraphic);
                    DX.ClearDrawScreen();
                    DX.ScreenFlip();
                    if (DX.ProcessMessage() == -1)
                    {
                        break;
                    }

                    CunitFactory.Reset();
                    MagicSet.Reset();
                    UnitSet.Reset();
                    GC.Collect();
                }
            }
            DX.DxLib_End();
        }
    }
}
