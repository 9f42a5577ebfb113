/*
 * Represents a unit with a name, HP, an icon button and a list of magic entries, and handles
 * drawing its stats and editing magic levels. Magic points come from a bonus pool that starts at
 * 10: level-ups spend from it and level-downs refund to it. The player methods refuse a level-up
 * at 0 or less and a level-down at 10 or more, while the enemy methods have no such checks.
 * MagicDraw turns left and right clicks on each magic label into a level-up or a level-down.
 */
using System;
using DxLibDLL;
using System.Collections.Generic;
using System.Text.RegularExpressions;//文字列を置換する2

namespace status10
{
    class Cunit : ICloneable
    {
        private CAnimeButton icon_player;
        private int id;

        private string NAME;

        private bool LIVE;
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same magic list, icon
            // button and broken unit as this one.
            return this.MemberwiseClone();
        }

        public string name
        {
            get
            {
                return NAME;
            }
            set
            {
                NAME = value;
            }
        }
        public bool live
        {
            get
            {
                return LIVE;
            }
            set
            {
                LIVE = value;
            }
        }

        private List<int> graphHandle = new List<int>();

        public double hp = 1000;

        private int bonus = 10;

        /// <summary>
        /// Stays -1 until SetBrokenUnit stores a value.
        /// </summary>
        public int kill_number = -1;

        private Cunit brokenunit = null;

        private List<Chavemagic> magic = new List<Chavemagic>();
        public Cunit(string name, List<Chavemagic> magic, int id)
        {
            this.id = id;
            this.name = name;
            this.magic = magic;
            this.icon_player = SetIcon(name);

            this.live = true;
        }

        private CAnimeButton SetIcon(string name)
        {
            // The name "あなた" uses the "主人公" image pair; other names use their own name and the
            // name plus P as graphic keys.
            if (name == "あなた")
            {
                return new CAnimeButton("主人公", "主人公P");
            }
            else
            {
                return new CAnimeButton(name, name + "P");
            }
        }

        public void SetBrokenUnit(Cunit unit, int kill_number)
        {
            CunitFactory FA = new CunitFactory();
            // The stored unit is whatever CunitFactory.clonemake returns for the given unit.
            this.brokenunit = FA.clonemake(unit);

            this.kill_number = kill_number;
        }
        public Cunit GetBrokenUnit()
        {
            return brokenunit;
        }
        //実体を返す(コピーな
        public List<Chavemagic> Magic()
        {
            return magic;
        }
        //魔法のレベルだけを返す
        public int Magic(string name)
        {
            foreach (Chavemagic m in magic)
            {
                if (m.Name() == name)
                {
                    return m.Level();
                }
            }
            // Returns 0 when no entry has that name.
            return 0;
        }
        public void MagicSet(List<Chavemagic> tempmagic)
        {
            magic = tempmagic;
        }
        public CAnimeButton Icon()
        {
            // Once the unit is not live, the icon is marked dead; nothing here recovers it if live
            // is set again.
            if(!this.live)this.icon_player.Dead();
            return this.icon_player;
        }

        public void Draw(int x,int y)
        {
            this.icon_player.Draw(x, y);
        }

        public bool Point()
        {
            return this.icon_player.Point();
        }
        public bool Click()
        {
            return this.icon_player.Click();
        }

        public int ID()
        {
            return this.id;
        }

        public void GraphReverse()
        {
            this.icon_player.Reverse();
        }

        public string SpecString()
        {
            // The format is the name, a full-width space, then each magic as name, level and a
            // space, so a magic X at level 3 adds "X3 ".
            string str = this.name + "　";
            foreach (Chavemagic m in magic)
            {
                str += m.Name() + m.Level().ToString() + " ";
                
            }
            return str;
        }
        public void SpecDraw(int x,int y)
        {
            DX.DrawString(x, y, "「" + this.name + "」", DX.GetColor(255, 255, 255));
            DX.DrawString(x + 100, y, "HP：" + this.hp.ToString(), DX.GetColor(255, 255, 255));
            DX.DrawString(x + 180, y, "呪書残り：" + this.bonus.ToString(), DX.GetColor(255, 255, 255));
        }

        public void HPUP(int number)
        {
            this.hp += number;
        }

        public void MagicDraw(int x,int y)
        {
            // Iterates from the last index down so that a label removed by a level-down does not
            // shift the entries still to be visited.
            for (int i = magic.Count - 1; i >= 0; i--)
            {
                // Each label sits 40 pixels below the previous one, starting 40 below y, and is
                // drawn with a row of 20.
                this.magic[i].Label().Draw(x, y+(i+1)*40, 20);

                if (this.magic[i].Label().Click())
                {
                    SoundPlayer.SoundPlay("カチ音");
                    this.Magic_LevelUp(this.magic[i].Name());
                }
                if (this.magic[i].Label().RightClick())
                {
                    SoundPlayer.SoundPlay("カチ音");
                    this.Magic_LevelDown(this.magic[i].Name());
                }
            }
        }

        public void Magic_LevelUp(string name)
        {
            if (this.bonus <= 0) return;

            foreach (Chavemagic m in magic)
            {
                if (m.Name() == name)
                {
                    m.Level(m.Level() + 1);
                    this.bonus--;
                    return;
                }
            }
            // A new magic starts at level 1 and costs one point, the same as raising an existing
            // one.
            Chavemagic km = new Chavemagic(name, 1);
            this.bonus--;
            magic.Add(km);
        }
        public void Magic_LevelDown(string name)
        {
            if (this.bonus >= 10) return;

            for (int i = magic.Count - 1; i >= 0; i--)
            {
                if (magic[i].Name() == name)
                {
                    magic[i].Level(magic[i].Level() - 1); 
                    // Reaching level 0 removes the magic from the list.
                    if (magic[i].Level() == 0) magic.Remove(magic[i]);
                    this.bonus++;
                    return;
                }
            }
        }
        public void Magic_Clear()
        {
            for (int i = magic.Count - 1; i >= 0; i--)
            {
               
                // Refunds every level to the pool, so a unit with levels 2 and 3 gets 5 points
                // back.
                bonus += magic[i].Level();
                magic.Remove(magic[i]);
            }
        }

        /// <summary>
        /// Same as Magic_LevelUp without the bonus check, so bonus can go negative.
        /// </summary>
        public void EnemyMagic_LevelUp(string name)
        {

            foreach (Chavemagic m in magic)
            {
                if (m.Name() == name)
                {
                    m.Level(m.Level() + 1);
                    this.bonus--;
                    return;
                }
            }
            Chavemagic km = new Chavemagic(name, 1);
            this.bonus--;
            magic.Add(km);
        }
        /// <summary>
        /// Same as Magic_LevelDown without the upper bound, so bonus can go above 10.
        /// </summary>
        public void EnemyMagic_LevelDown(string name)
        {

            for (int i = magic.Count - 1; i >= 0; i--)
            {
                if (magic[i].Name() == name)
                {
                    magic[i].Level(magic[i].Level() - 1);
                    if (magic[i].Level() == 0) magic.Remove(magic[i]);
                    this.bonus++;
                    return;
                }
            }
        }

        public void StatusDraw(int x, int y)
        {
            DX.DrawString(x, y, "「" + this.name + "」", DX.GetColor(255, 255, 255));
            DX.DrawString(x + 100, y, "HP：" + this.hp.ToString(), DX.GetColor(255, 255, 255));
            for (int i = magic.Count - 1; i >= 0; i--)
            {
                this.magic[i].Label().Draw(x, y + (i + 1) * 40, 20);
            }
        }

        //戦闘ユニットを作るには背景から差分データをとって新規に作る必要がある
        public void BattleUnitMake(ref string name, ref double hp, ref List<Chavemagic> magic,ref CAnimeButton icon)
        {
            name = this.name;
            hp = this.hp;
            magic = this.magic;
            icon = this.icon_player;
            
        }

    }
}
