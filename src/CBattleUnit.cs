/*
 * A combatant's battle state: its name, hit points capped at mhp, side (jinei) and position, a
 * list of CBattleMagic entries and named CBattleStack counters, plus drawing of its icon and
 * status panel. It is built either from a Cunit, whose starting magic becomes CBattleMagic
 * entries, or from raw hp/attack/wait numbers. The pre_battle flag changes both how magic names
 * are stored at construction and which entries count as known in Magic(name) and how they are
 * drawn. The lookup helpers all scan by name and act on the first match.
 */
using System;
using System.Collections.Generic;
using DxLibDLL;

namespace status10
{
    class CBattleUnit:ICloneable
    {
        public bool pre_battle { get; set; }
        /// <summary>
        /// MemberwiseClone is a shallow copy, so a clone shares the same magic and stack list
        /// objects with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        double HP;
        public bool live { get; set; }
        public string name { get; set; }
        public double hp { 
            get
            {
                return HP;
            }
            // The setter only caps from above: with mhp 100, setting 130 stores 100, while setting
            // -5 keeps -5.
            set 
            {
                HP = value;
                if(HP > mhp)
                HP = mhp;
            }
        }
        public double mhp { get; set; }
        public int jinei { get; set; }
        public int position { get; set; }
        public bool master = false;
        CAnimeButton icon;
        private List<CBattleMagic> magic = new List<CBattleMagic>();
        private List<Chavemagic> starting_magic;
        private List<CBattleStack> stack = new List<CBattleStack>();

        BattleDrawer Drawer;
        /// <summary>
        /// mhp is assigned before hp below because the hp setter clamps to mhp; reversed, mhp would
        /// still be 0 and hp would become 0.
        /// </summary>
        public CBattleUnit(Cunit unit, int jinei, int position, BattleDrawer drawer,bool master = false,bool pre_battle = false)
        {
            Drawer = drawer;
            live = true;
            string B_name = "";
            double B_mhp = 0;
            // BattleUnitMake fills name, mhp, the starting magic list and icon through ref
            // arguments.
            unit.BattleUnitMake(ref B_name, ref B_mhp, ref starting_magic, ref icon);
            name = B_name;
            mhp = B_mhp;
            hp = mhp;
            this.master = master;
            this.position = position;
            this.jinei = jinei;
            // B_name and level are reused as out-slots for each starting magic entry in turn.
            int level = 0;
            foreach(Chavemagic M in starting_magic)
            {
                M.BattleSet(ref B_name, ref level);
                if(!pre_battle)
                    magic.Add(new CBattleMagic(B_name, level, true, false, drawer));
                else
                {
                    // Before battle, an unidentified magic that has a user-given name is stored
                    // under that name with the fourth flag set; otherwise the real name is kept
                    // with its identify state.
                    if (MagicSet.Identify(B_name) == false && MagicSet.UserName(B_name) != "")
                    {
                        string m_name = MagicSet.UserName(B_name);
                        magic.Add(new CBattleMagic(m_name, level, false, true,Drawer));
                    }
                    else
                        magic.Add(new CBattleMagic(B_name, level, MagicSet.Identify(B_name), false, drawer));
                }
            }
            // Replaces whatever icon BattleUnitMake set.
            icon = unit.Icon();

            // Set last; the loop above reads the parameter, not this property.
            this.pre_battle = pre_battle;
        }

        public CBattleUnit(string name,double hp,double attack,double wait,int jinei,int position,BattleDrawer drawer)
        {
            live = true;
            this.name = name;
            this.mhp = hp;
            this.hp = mhp;
            this.position = position;
            Drawer = drawer;
            this.jinei = jinei;
            // A unit with attack 0 or less gets no magic entries at all.
            if(attack > 0.0)
            magic.Add(new CBattleMagic("攻撃",1,attack,wait,"敵","攻撃",false,Drawer));
        }

        public List<CBattleMagic>Magic()
        {
            return magic;
        }

        public List<CBattleStack> Stack()
        {
            return stack;
        }

        /// <summary>
        /// Returns the level argument, not the stack's resulting level; an unknown name starts a
        /// new stack.
        /// </summary>
        public int AddStack(string name,int level)
        {
            foreach(CBattleStack s in stack)
            {
                if (s.Name() == name)
                {
                    s.StackUp(level);
                    return level;
                }
            }
            stack.Add(new CBattleStack(name, level));
            return level;
        }

        /// <summary>
        /// Does nothing when no stack has this name.
        /// </summary>
        public void DownStack(string name, int level)
        {
            foreach (CBattleStack s in stack)
            {
                if (s.Name() == name)
                {
                    s.StackDown(level);
                    return;
                }
            }
        }

        /// <summary>
        /// Yields 0 for a name with no stack.
        /// </summary>
        public int Stack(string name)
        {
            foreach (CBattleStack s in stack)
            {
                if (s.Name() == name)
                {
                    return s.Level();
                }
            }
            return 0;
        }

        /// <summary>
        /// Only the first entry with the name decides, even if a later duplicate differs.
        /// </summary>
        public bool Enchant(string name)
        {
            foreach (CBattleMagic M in magic)
            {
                if (M.name == name)
                    return M.enchant;
            }
            return false; 
        }

        public int EnchantLevel(string name)
        {
            foreach (CBattleMagic M in magic)
            {
                if (M.name == name && M.enchant == true)
                    return M.level;
            }
            return 0; 
        }

        /// <summary>
        /// Outside pre_battle any name match counts; in pre_battle a match counts only if
        /// identified or user-named, and the scan continues past entries that fail.
        /// </summary>
        public bool Magic(string name)
        {
            foreach (CBattleMagic M in magic)
            {
                if (M.name == name)
                {
                    if (pre_battle == false)
                        return true;
                    else
                        if (M.identify == true || M.username == true)
                            return true;
                }
            }
            return false;
        }
        public void IconDraw(int x,int y)
        {
            icon.Draw(x, y);
        }
        /// <summary>
        /// Each magic takes a 40-pixel row below the header, with its effect text one font height
        /// under the row.
        /// </summary>
        public void StatusDraw(int x, int y)
        {
            icon.Draw(x + 40, y);
            DX.DrawString(x, y + 20, "「" + name + "」",DX.GetColor(255,255,255));
            DX.DrawString(x + 100, y + 20, "HP：" + hp.ToString() + "/" + mhp.ToString(), DX.GetColor(255, 255, 255));
            int i = 0;
            foreach(CBattleMagic M in magic)
            {
                if(pre_battle == false)
                {
                    // In battle the user name is looked up on every draw; user-named magic is
                    // drawn green.
                    if (M.identify == false && MagicSet.UserName(M.name) != "")
                        DX.DrawString(x, y + 40 + i * 40, MagicSet.UserName(M.name) + M.level, DX.GetColor(128, 255, 128));
                    else
                        DX.DrawString(x, y + 40 + i * 40, M.Name() + M.level, DX.GetColor(255, 255, 255));
                }
                else
                {
                    // In pre_battle the stored name already is the user name, so it is drawn
                    // directly.
                    if (M.identify == false && M.username == true)
                    {
                        DX.DrawString(x, y + 40 + i * 40, M.name + M.level, DX.GetColor(128, 255, 128));
                    }
                    else
                        DX.DrawString(x, y + 40 + i * 40, M.Name() + M.level, DX.GetColor(255, 255, 255));
                }
                //識別
                if (MagicSet.Identify(M.name) == true)
                {
                    if (M.attack != 0)
                        DX.DrawString(x + 100, y + 40 + i * 40, "ATK：" + M.attack, DX.GetColor(255, 255, 255));
                    // The wait counter is shown only for magic that has a wait.
                    if(M.nowait == false)
                        DX.DrawString(x + 160, y + 40 + i * 40, "WAIT：" + M.now_wait + "/" + M.wait, DX.GetColor(255, 255, 255));
                    UTILITY.DrawString(x, y + 40 + i * 40  + SYSTEM.FONT_SIZE, "　　" + UTILITY.BSstring_tab(UTILITY.LevelupString(DATA.magic[M.name]["効果"],M.level),20,2), DX.GetColor(192,192,255));

                }

                i++;
            }
        }
    }
}
