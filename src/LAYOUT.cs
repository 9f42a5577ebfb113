/*
 * Fixed drawing positions and sizes for the dungeon area, its floor elements and floor text, and
 * the status displays, all as compile-time constants.
 */
namespace status10
{
    static class LAYOUT
    {
        //ダンジョン
        public const int Dungeon_Draw_X = 100;
        public const int Dungeon_Draw_Y =  100;
        public const int Dungeon_Draw_W = 300;
        public const int Dungeon_Draw_H = 400;

        public const int Dungeon_Floor_Draw_W = 18;
        public const int Dungeon_Floor_Draw_H = 38;

        public const int Dungeon_Floortext_X = 25;

        //ステータス
        public const int Status_Draw_X = 50;
        public const int Status_Draw_Y = 50;

        public const int MainStatus_Draw_X = 100;
        public const int MainStatus_Draw_Y =20;
    }
}
