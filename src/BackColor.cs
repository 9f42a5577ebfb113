/*
 * Supplies the DxLib color value for each of three screen backgrounds: the menu, the option screen
 * and the log screen, each a fixed RGB triple.
 */
namespace status10 {
    //色のロジック
    static class BackColor
    {
       
        //メニュー背景
        public static int Menu()
        {
            return DxLibDLL.DX.GetColor(230, 255, 200);
        }
        //設定背景
        public static int Option()
        {
            return DxLibDLL.DX.GetColor(160, 255, 255);
        }
        //唯一の司令官語録
        public static int Log()
        {
            return DxLibDLL.DX.GetColor(255, 200, 150);
        }
       
    }
}
