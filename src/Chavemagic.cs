/*
 * Holds a magic name and level for a unit and supplies a label whose text and color are refreshed
 * from them each time Label is called.
 */
using DxLibDLL;

namespace status10
{
    class Chavemagic
    {

        private string name;
        private int level;

        private CLabel label;

        public Chavemagic(string name,int level)
        {
            this.name = name;
            this.level = level;

            this.label = new CLabel(UTILITY.MagicLabelName(name, level), DX.GetColor(255, 255, 255), DX.GetColor(255, 255, 128));
        }

        public string Name()
        {
            return name;
        }
        public int Level()
        {
            return level;
        }
        public void Level(int level)
        {
            this.level = level;
        }
        public CLabel Label()
        {
            label.text = UTILITY.MagicLabelName(name,level);
            // The normal color is green when MagicSet.Identify(name) is false and
            // MagicSet.UserName(name) is non-empty; otherwise it is white.
            if (!(MagicSet.Identify(name) || MagicSet.UserName(name)=="")) 
            {
                label.nopoint_color = DX.GetColor(128, 255, 128);
            }
            else label.nopoint_color = DX.GetColor(255, 255, 255);
            return label;
        }



        //戦闘データを作るよう
        public void BattleSet(ref string name,ref int level)
        {
            // Copies through ref so the caller's variables receive the values.
            name = this.name;
            level = this.level;
        }

    }
}
