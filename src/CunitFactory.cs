/*
 * Builds Cunit objects for the player, for enemies and as copies. Each unit takes its id from a
 * static counter shared by all factories, so ids stay sequential until Reset sets the counter back
 * to zero. Enemy names come from DATA.unitname by id, and magicmake spends a budget of ten points
 * on random magics without duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace status10
{
    class CunitFactory
    {
        /// <summary>
        /// The counter is both the new unit's id and the key for the name lookup in make. It
        /// increases only after a unit is constructed.
        /// </summary>
        static int idnumber = 0;
        public static void Reset() { idnumber = 0; }  

        public Cunit playermake()
        { 
            string unitname = "あなた";

            List<Chavemagic> magic = new List<Chavemagic>();

            Cunit tmp = new Cunit(unitname, magic, idnumber);

            idnumber++;
            tmp.GraphReverse();
            return tmp;

        }
        public Cunit make()
        {
            //名前を辞書から取得
            string unitname = "";
            // Every entry is scanned, so if several IDs match, the last one gives the name. If
            // none match, unitname keeps its initial value.
            foreach (var item in DATA.unitname)
            {
                if (int.Parse(item.Value["ID"]) == idnumber)
                    unitname = item.Value["名前"];
            }
            var magic = magicmake();
            Cunit tmp = new Cunit(unitname, magic, idnumber);
            idnumber++;
            return tmp;

        }

        /// <summary>
        /// The copy gets the same name, a fresh id and a new Chavemagic for each magic, so its list
        /// and magic objects are separate from the source's.
        /// </summary>
        public Cunit clonemake(Cunit unit)
        {
            var magic = new List<Chavemagic>();
            string unitname = unit.name;

            foreach (var item in unit.Magic())
            {
                magic.Add(new Chavemagic(item.Name(), item.Level()));
            }

            Cunit tmp = new Cunit(unitname, magic, idnumber);
            idnumber++;
            tmp.GraphReverse();
            return tmp;

        }



        //ポイントが尽きるまで魔法をとってきます
        private List<Chavemagic> magicmake()
        {
            var tmp = new List<Chavemagic>();
            int restpoint = 10;//残りポイント
        

            while (restpoint > 0)
            {
                //最初の魔法は攻撃魔法をとってきます
                string magicname;
                // restpoint is 10 only before the first magic is added, so the first magic is
                // always drawn from those whose 属性 is 攻撃.
                if (restpoint == 10)
                {
                    List<string> attackmagic = new List<string>();
                    foreach (var item in DATA.magic.Keys.ToList())
                        if (DATA.magic[item]["属性"] == "攻撃")
                        {
                            attackmagic.Add( item);
                        };

                    magicname = UTILITY.Randomkey(attackmagic);
                }
                else
                {
                    magicname = UTILITY.Dictionary_Randomkey(DATA.magic);
                }
                //重複を許さない
                bool f = false;
                // A duplicate is retried by continue without spending any points.
                foreach (var item in tmp)
                {
                    if (magicname == item.Name())
                    {
                        f = true;
                        break;
                    }
                }

                if (f)
                {
                    continue;
                }

                //魔法名をとってきた
                //そしてその魔法からレベルをとってきます
                int level = SYSTEM.rand.Next(restpoint-1) + 1;
  
                if (level > int.Parse(DATA.magic[magicname]["最大LV"]))
                    level = int.Parse(DATA.magic[magicname]["最大LV"]);

                Chavemagic magic_tmp = new Chavemagic(magicname, level);
                tmp.Add(magic_tmp);
                restpoint -= level;

            }

           
            return tmp;
        }






    }
}
