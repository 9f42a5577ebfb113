/*
 * Holds one battle ability of a unit and carries out its effects on a shared list of units,
 * writing each result to the drawer's log. An instance is built either from explicit numbers,
 * which Use relies on for short-lived follow-up hits, or from the DATA.magic row for its name and
 * level, which also fills the list of status stacks it hands out. StartUp applies once-off or
 * standby effects, Activate counts now_wait down by one per call and returns true when it runs
 * out, and Use then picks targets and resolves damage, stacks and the per-name effects.
 * SilenceCount and Silenceuse are static, so every instance shares them. Sides are identified by
 * jinei, and the opposite side is always computed as |jinei−1|, so 0 maps to 1 and 1 maps to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DxLibDLL;

namespace status10
{
    /// <summary>
    /// Instances keep mutable battle state: attack, wait, now_wait, continuos and canuse are
    /// changed by other instances' Use (加速, 遅鈍, 加熱, 打消, 封印, 山彦 and others), so one ability's
    /// numbers depend on what has been cast on its owner.
    /// </summary>
    class CBattleMagic
    {
        /// <summary>
        /// When true, Name() returns the raw name, Color() forces green, Identify() does nothing,
        /// and the data constructor skips the unusable-when-unidentified path.
        /// </summary>
        public bool username;
        /// <summary>
        /// The data constructor overwrites this from its argument; false combined with username
        /// false makes the ability unusable and stops construction early.
        /// </summary>
        public bool identify = true;
        /// <summary>
        /// True means Activate never fires this ability. It is set when wait is still −1 after
        /// construction, by StartUp for most names, and when a 継続 ability starts; 流星, 加速, 論理 and 舞踊
        /// skip abilities with this flag when cutting waits.
        /// </summary>
        public bool nowait = false;

        /// <summary>
        /// Raw key into DATA.magic; every per-name branch in StartUp and Use compares against this
        /// value, not against the display name.
        /// </summary>
        private string NAME;
        /// <summary>
        /// "自" targets the caster's side, "敵" the opposing side, and any other value targets both
        /// (caster plus enemy front in single mode, the whole list in all mode).
        /// </summary>
        private string target = "";
        /// <summary>
        /// Use branches on "継続", "召喚", "攻撃" and "補助"; any other value only logs the use and runs
        /// the 裂傷 check.
        /// </summary>
        private string zokusei = "";

        private int LEVEL;

        /// <summary>
        /// Base damage before the 攻性, 弱体 and 倍加 adjustments; per-name formulas in Use may replace
        /// it for a hit.
        /// </summary>
        private double ATTACK;
        /// <summary>
        /// Full countdown length. −1 marks an ability with no wait at all.
        /// </summary>
        private double WAIT;
        /// <summary>
        /// Remaining countdown; it can go below zero through 充填 or 瞑想, in which case the next
        /// counting Activate call fires.
        /// </summary>
        private double NOW_WAIT;

        /// <summary>
        /// Switches Use from single targets to whole sides; 拡散 turns this on for every ability on
        /// the caster's side.
        /// </summary>
        public bool alleffect = false;
        /// <summary>
        /// From the リミテッド cell; Use clears canuse on first use, so the ability resolves exactly
        /// once.
        /// </summary>
        private bool limited = false;
        /// <summary>
        /// When false, StartUp and Use return immediately; cleared by limited abilities, by 封印, and
        /// by unidentified construction.
        /// </summary>
        public bool canuse = true;

        /// <summary>
        /// Hits per Use, read from 連撃 and raised by 山彦. Use doubles it under 風神 and caps the loop
        /// at 10.
        /// </summary>
        public int continuos = 1;

        /// <summary>
        /// Set from the 開始時発動 cell.
        /// </summary>
        private bool STARTUP;
        /// <summary>
        /// True for a 継続 ability with no wait, and once a 継続 ability starts; Activate returns false
        /// while it is set.
        /// </summary>
        private bool ENCHANT;

        /// <summary>
        /// Log sink for every message; its drawing flag also gates identification.
        /// </summary>
        private BattleDrawer Drawer;

        public string name
        {
            get { return NAME; }
            set { NAME = value; }
        }
        /// <summary>
        /// Display name: user-named abilities show their own name, others whatever MagicSet.Name
        /// maps the key to.
        /// </summary>
        public string Name()
        {
            if (username) return name;
            else return MagicSet.Name(name);
        }
        public int level
        {
            get { return LEVEL; }
            set { LEVEL=value; }
        }
        /// <summary>
        /// Reveals the ability only while drawing, for non-user abilities not yet identified in
        /// MagicSet. DoIdentify makes later calls skip, so the log line appears once. The parameter
        /// shadows the name property, and callers pass this.name.
        /// </summary>
        public void Identify(string name)
        {
            if (Drawer.drawing && !username && !MagicSet.Identify(name))
            {
                Drawer.log.Add("(鑑別)" + this.Name() + "は" + name + "。");
                MagicSet.DoIdentify(name);
            }
        }
        /// <summary>
        /// Takes the MagicSet colour, replaces plain grey (128,128,128) with light blue, and lets
        /// username override both with green.
        /// </summary>
        public int Color(string name)
        {
            int color = MagicSet.Color(name);
            if (color == DX.GetColor(128, 128, 128)) color = DX.GetColor(128, 128, 255);
            if (username) color = DX.GetColor(128, 255, 128);
            return color;
        }

        /// <summary>
        /// Negative values are stored as 0, so 衰弱 cannot push an ability below zero: attack 10 hit
        /// by 衰弱 level 3 (−15) becomes 0.
        /// </summary>
        public double attack
        {
            get { return ATTACK; }
            set { if (value < 0) value = 0; ATTACK = value; }
        }
        /// <summary>
        /// Activate restores now_wait from this (after its own adjustments) each time the ability
        /// fires. Callers that shorten it (疾風, 流星, 加速, 論理, 舞踊) clamp to 1 themselves, while 遅鈍, 停滞
        /// and 重力 raise it without a cap.
        /// </summary>
        public double wait
        {
            get { return WAIT; }
            set { if (WAIT < 1 && zokusei != "継続") WAIT = 1; WAIT = value; }
        }
        /// <summary>
        /// 打消 resets it to wait, 充填 and 瞑想 lower it, and Activate decrements it.
        /// </summary>
        public double now_wait
        {
            get { return NOW_WAIT; }
            set { NOW_WAIT = value; }
        }
        public bool startup
        {
            get { return STARTUP; }
            set { STARTUP = value; }
        }
        public bool enchant
        {
            get { return ENCHANT; }
            set { ENCHANT = value; }
        }
        /// <summary>
        /// Status stacks this ability applies to its receiver. They are filled by the name table in
        /// the data constructor and by 塗毒, and AddStack merges repeated names into one entry.
        /// </summary>
        List<CBattleStack> stack = new List<CBattleStack>();
        /// <summary>
        /// Builds an ability from explicit numbers without reading DATA. Its stack list stays
        /// empty, continuos is 1, and canuse is true, which suits the short-lived 追撃, 反撃スタック, 裂傷
        /// and 噴火 hits built inside Use.
        /// </summary>
        public CBattleMagic(string name, int level, double attack, double wait, string target, string zokusei, bool alleffect, BattleDrawer drawer)
        {
            this.name = name;
            this.level = level;
            this.attack = attack;
            this.wait = wait;
            this.identify = true;
            this.target = target;
            this.zokusei = zokusei;
            this.alleffect = alleffect;
            this.startup = false;
            this.enchant = false;
            this.now_wait = wait;
            this.Drawer = drawer;
        }
        /// <summary>
        /// Builds an ability from DATA.magic[name]. Empty cells leave the defaults in place, and
        /// zokusei is read before the identify check, so even an unusable ability keeps its
        /// attribute.
        /// </summary>
        public CBattleMagic(string name, int level, bool identify, bool username, BattleDrawer drawer)
        {
            this.Drawer = drawer;
            this.name = name;
            this.level = level;
            if (DATA.magic[name]["属性"] != "") zokusei = DATA.magic[name]["属性"];
            // Defaults: 0 damage and the −1 no-wait marker.
            attack = 0;
            wait = -1;
            this.username = username;
            this.identify = identify;
            // Unidentified, non-user abilities stop here with canuse false. attack stays 0, wait
            // stays −1, no stacks are added, and nowait is never set.
            if (!identify && !username)
            {
                this.canuse = false;
                return;
            }
            if (DATA.magic[name]["攻撃力"] != "")
            {
                // The 攻撃力 cell is scaled to the level by UTILITY.LevelupString and then parsed as
                // a number.
                attack = double.Parse(UTILITY.LevelupString(DATA.magic[name]["攻撃力"], level));
            }
            if (DATA.magic[name]["ウェイト"] != "")
            {
                // Wait is the base value minus ウェイト減少 times level: base 20, reduction 2, level 3
                // gives 14. No lower bound is applied here.
                wait = double.Parse(DATA.magic[name]["ウェイト"]);
                if (DATA.magic[name]["ウェイト減少"] != "")
                {
                    wait -= double.Parse(DATA.magic[name]["ウェイト減少"]) * level;
                }
            }
            if (DATA.magic[name]["対象"] != "") target = DATA.magic[name]["対象"];
            // Only a 継続 ability without a wait entry starts out enchanted; 継続 abilities with a
            // wait become enchanted later, in Use.
            if (zokusei == "継続" && wait == -1) enchant = true;
            else enchant = false;
            // Presence-style cells: any non-empty 全体, リミテッド or 開始時発動 value switches the flag on.
            if (DATA.magic[name]["連撃"] != "") continuos = int.Parse(DATA.magic[name]["連撃"]);
            if (DATA.magic[name]["全体"] != "") alleffect = true;
            if (DATA.magic[name]["リミテッド"] != "") limited = true;
            if (DATA.magic[name]["開始時発動"] != "") startup = true;
            else startup = false;

            //特別な処理
            if (name == "毒矢") AddStack("毒", level);
            if (name == "毒霧") AddStack("毒", level);
            if (name == "凍結") AddStack("凍結", 1);
            // Each name matches at most one line, so an ability gets at most one stack here. The
            // amount is level times the multiplier, e.g. 束縛 level 3 gives 麻痺 12, and StartUp or
            // Use later passes these amounts to units.
            if (name == "束縛") AddStack("麻痺", level * 4);
            if (name == "不動") AddStack("麻痺", level * 10);
            if (name == "火矢") AddStack("火傷", level);
            if (name == "火炎") AddStack("火傷", level * 5);
            if (name == "熱波") AddStack("火傷", level);
            if (name == "電磁") AddStack("電撃", level);
            if (name == "雷撃") AddStack("電撃", level * 5);
            if (name == "窒息") AddStack("窒息", 1);
            if (name == "堅盾") AddStack("盾", level);
            if (name == "麻酔") AddStack("麻痺", level * 2);
            if (name == "水鏡") AddStack("反射", 1);
            if (name == "硬化") AddStack("軽減", level * 10);
            if (name == "不死") AddStack("再生", level * 20);
            if (name == "魅了") AddStack("魅了", 1);
            if (name == "睡眠") AddStack("睡眠", level * 6);
            if (name == "巨力") AddStack("倍加", level);
            if (name == "防壁") AddStack("軽減", level * 20);
            if (name == "無効") AddStack("無効", level * 3);
            if (name == "反射") AddStack("反射", level * 2);
            if (name == "呪詛") AddStack("呪詛", level);
            if (name == "倍撃") AddStack("倍加", level);
            if (name == "再生") AddStack("再生", level * 20);
            if (name == "反撃") AddStack("反撃", level * 10);
            if (name == "復活") AddStack("復活", level * 2);
            if (name == "石化") AddStack("石化", 1);
            // An ability whose wait never left −1 will not count down; now_wait starts at the full
            // wait.
            if (wait == -1) nowait = true;
            now_wait = wait;
        }

        /// <summary>
        /// Merges into an existing entry of the same name through StackUp, otherwise appends a new
        /// entry. Other instances call it through 塗毒, so repeated casts accumulate on one entry.
        /// </summary>
        private void AddStack(string name, int level)
        {
            foreach (CBattleStack a in stack)
            {
                if (a.Name() == name)
                {
                    a.StackUp(level);
                    return;
                }
            }
            stack.Add(new CBattleStack(name, level));
        }

        //アクティブ詠唱のActiveかどうか
        public bool Activate(CBattleUnit me, List<CBattleUnit> unitlist)
        {
            // Enchanted and no-wait abilities never fire through the countdown.
            if (enchant) return false;
            if (nowait) return false;
            // Effective cycle length is the stored wait truncated to int, minus the caster's 敏捷
            // level, plus the opposing side's 鎖牢 level. It only feeds the reset below, because the
            // countdown itself always drops by 1 per call. Example: wait 10, 敏捷 2, enemy 鎖牢 3
            // gives a next cycle of 11.
            int wait = (int)this.wait;
            wait -= me.EnchantLevel("敏捷");
            wait += EnemyEnchant("鎖牢", unitlist, Math.Abs(me.jinei - 1));

            //麻痺になったら行動不可
            if (me.Stack("麻痺") > 0)
            {
                // Paralysis blocks the countdown and consumes one stack per blocked call.
                me.DownStack("麻痺", 1);
                return false;

            }

            //凍結になったら行動不可
            if (me.Stack("凍結") > 0)
            {
                // Freeze blocks the countdown without being consumed; Use clears it when the unit
                // is hit by an 攻撃 ability.
                return false;
            }

            //睡眠になったら行動不可
            if (me.Stack("睡眠") > 0)
            {
                // Sleep consumes one stack per blocked call and is also cleared entirely when the
                // unit is hit.
                me.DownStack("睡眠", 1);
                return false;
            }

            //石化
            if (me.Stack("石化") > 0)
            {
                // Petrification blocks the countdown and is not reduced here.
                return false;
            }

            //静寂
            if (SilenceCount > 0)
            {
                // The shared static counter stops every instance's countdown while it is positive.
                return false;
            }

            // When the count reaches 0 or below, it restarts at the effective wait and reports a
            // firing: now_wait 1 becomes 0 and the call returns true.
            now_wait -= 1;

            if (now_wait <= 0)
            {
                now_wait = wait;
                return true;
            }
            else return false;
        }

        //起動時と永続のスタンバイ状態の時の処理
        public void StartUp(CBattleUnit me, List<CBattleUnit> unitlist)
        {
            // Unusable abilities (sealed, limited and spent, or unidentified) skip all start-up
            // effects.
            if (!canuse) return;
            // 解呪 and 消散 start as standing enchants only when their wait is at most 1, which
            // includes the −1 no-wait case.
            if (name == "解呪" || name == "消散")
            {
                //起動時の差分
                if (wait <= 1)
                {
                    this.enchant = true;
                    this.nowait = true;
                    Drawer.log.Add(me.name + "は" + Name() + "を起動。");
                }
            }
            // Every other name except 狙撃 is marked no-wait, so it acts only here and never through
            // Activate; 狙撃 keeps its countdown.
            if (name != "狙撃" && name != "解呪" && name != "消散") this.nowait = true;

            if (name == "狙撃")
            {
                // An opposing 消散 cancels 狙撃's 軽減 gain, and this return also skips the stack loop
                // below for that call.
                if (EnemyEnchant("消散", unitlist, Math.Abs(me.jinei - 1)) > 0) return;
                // 軽減 gain is five per level: level 2 gives 10.
                me.AddStack("軽減", level * 5);
                Drawer.log.Add(me.name + "は" + Name() + "：軽減スタック" + level * 5 + "上昇。（軽減" + me.Stack("軽減") + ")");
                Identify(name);
            }
            if (name == "拡散")
            {
                // Every ability of every unit on the caster's side, this one included, switches to
                // whole-side targeting.
                foreach (CBattleUnit el in unitlist)
                {
                    if (el.jinei != me.jinei) continue;
                    foreach (CBattleMagic e in el.Magic())
                    {
                        e.alleffect = true;
                    }
                }
                Drawer.log.Add(me.name + "は" + Name() + "：自身のアクティブを全体化。");
                Identify(name);
            }
            if (name == "巨身")
            {
                // Maximum and current HP rise together by 300 per level, so the unit's missing HP
                // is unchanged.
                me.mhp += level * 300;
                me.hp += level * 300;
                Drawer.log.Add(me.name + "は" + Name() + "：HPが" + (level * 300) + "上昇。");
                Identify(name);

            }
            if (name == "召壁")
            {
                // The wall is appended straight to the list, without Summon's 15-unit check, at a
                // position in front of every existing unit.
                unitlist.Add(new CBattleUnit("壁", level * 50, 0, 0, me.jinei, GetPosition(unitlist, true), Drawer));
                Drawer.log.Add(me.name + "は" + Name() + "：壁を召喚。");
                Identify(name);

            }
            if (name == "召砲")
            {
                // The cannon goes behind every existing unit (GetPosition with top false).
                unitlist.Add(new CBattleUnit("砲", 1, level * 70, 15, me.jinei, GetPosition(unitlist, false), Drawer));
                Drawer.log.Add(me.name + "は" + Name() + "：砲を召喚。");
                Identify(name);
            }
            // The caster's own 解呪 blocks 悪性 stacks, and an opposing 消散 blocks all others; each
            // stack that is applied also triggers identification.
            foreach (CBattleStack el2 in stack)
            {
                if (me.Enchant("解呪") && DATA.status[el2.Name()]["属性"] == "悪性") continue;
                if (EnemyEnchant("消散", unitlist, Math.Abs(me.jinei - 1)) > 0 && DATA.status[el2.Name()]["属性"] != "悪性") continue;
                me.AddStack(el2.Name(), el2.Level());
                Drawer.log.Add(me.name + "は" + Name() + "：" + el2.Name() + "スタック" + el2.Level() + "上昇。（" + el2.Name() + me.Stack(el2.Name()) + ")");
                Identify(name);
            }
        }
        public void Use(CBattleUnit me, List<CBattleUnit> unitlist)
        {
            // Sealed or spent abilities do nothing, not even the poison and regeneration ticks
            // below.
            if (!canuse) return;
            // canuse is cleared before the effects, so this final use still resolves in full.
            if (limited) canuse = false;
            // Poison hurts the caster by its stack count on every use and is not reduced here; 毒霧
            // itself is exempt.
            if (me.Stack("毒") > 0 && name != "毒霧")
            {
                me.hp -= me.Stack("毒");
                Drawer.log.Add(me.name + "は毒で" + me.Stack("毒") + "ダメージ。(HP：" + me.hp + ")");
            }

            // Regeneration heals by its stack count, capped at maximum HP.
            if (me.Stack("再生") > 0)
            {
                me.hp += me.Stack("再生");
                if (me.hp > me.mhp) me.hp = me.mhp;
                Drawer.log.Add(me.name + "は再生で" + me.Stack("再生") + "回復。(HP：" + me.hp + ")");
            }

            List<CBattleUnit> buf = new List<CBattleUnit>();

            // Charm works on a local copy so the field keeps its value. It swaps 自 and 敵 for this
            // use only, leaves other targets as they are, and consumes one stack.
            string target = this.target;
            if (me.Stack("魅了") > 0)
            {
                me.DownStack("魅了", 1);
                if (this.target == "自") target = "敵";
                else if (this.target == "敵") target = "自";

                Drawer.log.Add(me.name + "は魅了されている。(魅了：" + me.Stack("魅了") + ")");
            }

            // In single mode the enemy pick is the live opposing unit with the lowest position.
            if (!this.alleffect)
            {
                if (target == "自")
                    buf.Add(me);
                else if (target == "敵")
                    buf.Add(SearchTopUnit(unitlist, Math.Abs(me.jinei - 1)));
                else
                {
                    buf.Add(me);
                    buf.Add(SearchTopUnit(unitlist, Math.Abs(me.jinei - 1)));
                }
            }
            else
            {
                // In all mode SearchAllUnit also returns dead units, which the live check in the
                // hit loop skips; the both-sides case uses the shared list itself.
                if (target == "自")
                    buf = SearchAllUnit(unitlist, me.jinei);
                else if (target == "敵")
                    buf = SearchAllUnit(unitlist, Math.Abs(me.jinei - 1));
                else
                {
                    buf = unitlist;
                }
            }

            // A local copy, so 風神's doubling does not persist. 風神 checks the stored wait, not the
            // effective one. Example: 連撃 3 doubles to 6 hits, while 連撃 6 doubles to 12 and the
            // loop cap of 10 applies.
            int continuos = this.continuos;

            if (me.Enchant("風神") && wait <= 10)
            {
                Drawer.log.Add("風神：2連撃");
                continuos *= 2;
            }
            for (int i = 0; i < Math.Min(10, continuos); i++)
            {
                // Starting a standing ability ends the loop after one pass, whatever continuos is.
                if (zokusei == "継続")
                {
                    enchant = true;
                    nowait = true;
                    Drawer.log.Add(me.name + "は" + Name() + "を起動。");

                    // Silenceuse is static, so only the first 静寂 across all instances sets the 500
                    // countdown while the flag stays true.
                    if (name == "静寂" && !Silenceuse)
                    {
                        Drawer.log.Add("静寂発動。");
                        Silenceuse = true;
                        SilenceCount = 500;
                        Identify(name);
                    }
                    break;
                }
                else if (zokusei == "召喚")
                {
                    if (name == "召兵")
                    {
                        if (!Summon(me.jinei, new CBattleUnit("兵", level * 30, level * 5, 10, me.jinei, GetPosition(unitlist, true), Drawer), unitlist)) Drawer.log.Add(me.name + "は" + Name() + "：召喚するスペースがない。");
                        else Drawer.log.Add(me.name + "は" + Name() + "：兵を召喚。");
                        Identify(name);
                    }
                    if (name == "召魔")
                    {
                        if (!Summon(me.jinei, new CBattleUnit("魔", level * 3, level * 30, 8, me.jinei, GetPosition(unitlist, true), Drawer), unitlist)) Drawer.log.Add(me.name + "は" + Name() + "：召喚するスペースがない。");
                        else Drawer.log.Add(me.name + "は" + Name() + "：魔を召喚。");
                        Identify(name);
                    }
                    if (name == "召屍")
                    {
                        CBattleUnit m = new CBattleUnit("屍", level * 5, 5, 10, me.jinei, GetPosition(unitlist, true), Drawer);
                        // The corpse carries 復活 stacks equal to the level before it joins.
                        m.AddStack("復活", level);
                        if (!Summon(me.jinei, m, unitlist)) Drawer.log.Add(me.name + "は" + Name() + "：召喚するスペースがない。");
                        else Drawer.log.Add(me.name + "は" + Name() + "：屍を召喚。");
                        Identify(name);
                    }
                    if (name == "召竜")
                    {
                        // The dragon is appended directly behind every unit, without Summon's cap.
                        unitlist.Add(new CBattleUnit("竜", level * 200, level * 60, 12, me.jinei, GetPosition(unitlist, false), Drawer));
                        Drawer.log.Add(me.name + "は" + Name() + "：竜を召喚。");
                        Identify(name);
                    }
                    if (name == "召霊")
                    {
                        if (!Summon(me.jinei, new CBattleUnit("霊", level, level, 10, me.jinei, GetPosition(unitlist, true), Drawer), unitlist)) Drawer.log.Add(me.name + "は" + Name() + "：召喚するスペースがない。");
                        else Drawer.log.Add(me.name + "は" + Name() + "：霊を召喚。");
                        Identify(name);
                    }
                    if (name == "分身")
                    {
                        CBattleUnit u;
                        // The copy comes from the caster's Clone and is moved to the front.
                        u = (CBattleUnit)me.Clone();
                        u.position = GetPosition(unitlist, true);
                        unitlist.Add(u);
                        Drawer.log.Add(me.name + "は分身。");
                        Identify(name);
                    }
                }
                else
                {
                    // Base damage for this pass is attack + 5 × 攻性 level − 15 × the opposing
                    // side's 弱体 level: attack 30, 攻性 2, enemy 弱体 1 gives 25.
                    double templevel = attack;
                    if (me.Enchant("攻性"))
                        templevel += 5 * me.EnchantLevel("攻性");
                    templevel -= 15 * EnemyEnchant("弱体", unitlist, Math.Abs(me.jinei - 1));

                    foreach (CBattleUnit el in buf)
                    {
                        // Dead units in the target list are skipped entirely, including the 裂傷
                        // counter below.
                        if (!el.live) continue;

                        CBattleUnit target_unit = el;
                        // The use line is built in pieces so the ability name can take its own
                        // colour.
                        Drawer.log.Add_Paragraph(me.name + "は");
                        Drawer.log.Add_Paragraph(this.Name(), this.Color(name));
                        Drawer.log.Add_Paragraph("を使用。");
                        Drawer.log.Add_Paragraph_BS();

                        if (zokusei == "攻撃" || zokusei == "補助")
                        {
                            // Reflection bounces the hit between the caster (index 0) and the
                            // target (index 1). Each holder with 反射 spends one stack and passes
                            // the hit back, and the first holder without a stack receives it.
                            // Example: target 反射 1, caster none gives target 0 and the caster is
                            // hit. Because every bounce consumes a stack, the loop ends.
                            if (zokusei == "攻撃" && target_unit.Stack("反射") > 0 && !me.Enchant("貫通"))
                            {
                                //反射
                                List<CBattleUnit> list = new List<CBattleUnit>();
                                list.Add(me);
                                list.Add(target_unit);
                                int i3 = 1;
                                while (true)
                                {
                                    if (list[i3].Stack("反射") > 0)
                                    {
                                        list[i3].DownStack("反射", 1);
                                        Drawer.log.Add(list[i3].name + "は反射。（反射：" + list[i3].Stack("反射") + ")");
                                        i3 = Math.Abs(i3 - 1);
                                    }
                                    else break;
                                }
                                target_unit = list[i3];
                            }
                            if (zokusei == "攻撃")
                            {
                                //疫病
                                if (name == "疫病")
                                {
                                    // 疫病 replaces the base: floor(current HP × 0.08 × level), so
                                    // HP 500 at level 2 gives 80.
                                    templevel = Math.Floor(target_unit.hp * 0.08 * level);
                                }
                                //旱魃
                                if (name == "旱魃")
                                {
                                    // 旱魃 deals a tenth of the target's maximum HP, regardless of
                                    // level.
                                    templevel = Math.Floor(target_unit.mhp * 0.1);
                                }
                                //破砕
                                if (name == "破砕")
                                {
                                    // 破砕 scales with the target's missing HP, 烈震 with the
                                    // caster's: missing 400 at level 2 gives floor(48) and
                                    // floor(80) respectively.
                                    templevel = Math.Floor((target_unit.mhp - target_unit.hp) * level * 0.06);
                                }
                                //烈震
                                if (name == "烈震")
                                {
                                    templevel = Math.Floor((me.mhp - me.hp) * level * 0.1);
                                }

                                //聖光
                                if (name == "聖光")
                                {
                                    // 聖光 adds level × 3 per stack point on the target and strips
                                    // those stacks: 毒 4 at level 2 adds 24.
                                    foreach (CBattleStack e in target_unit.Stack())
                                    {
                                        if (e.Level() < 1) continue;
                                        templevel += e.Level() * level * 3;
                                        e.StackDown(e.Level());
                                    }
                                }
                                //閃光
                                if (name == "閃光")
                                {
                                    // 閃光 discards the base and counts level × 10 per stack point,
                                    // leaving the stacks in place.
                                    templevel = 0;
                                    foreach (CBattleStack e in target_unit.Stack())
                                    {
                                        if (e.Level() < 1) continue;
                                        templevel += e.Level() * level * 10;
                                    }
                                }

                                // All damage and on-hit effects (吸収, 追撃, 呪詛, 反撃, 噴火 and the like)
                                // need positive power. The per-name effects and stack application
                                // after this block run regardless.
                                if (templevel > 0)
                                {
                                    // 倍加 doubles the power before any reduction and consumes one
                                    // stack.
                                    if (me.Stack("倍加") > 0)
                                    {
                                        me.DownStack("倍加", 1);
                                        templevel *= 2;
                                        Drawer.log.Add(me.name + "は攻撃力倍加。（倍加：" + me.Stack("倍加") + ")");
                                    }

                                    // 軽減 is subtracted flat and is not consumed; 光弾 or the
                                    // caster's 貫通 ignore it together with every later defence.
                                    int reduce = target_unit.Stack("軽減");
                                    if (name == "光弾" || me.Enchant("貫通")) reduce = 0;
                                    double damage = Math.Max(0, templevel - reduce);
                                    if (damage > 0 && name != "光弾" && !me.Enchant("貫通"))
                                    {
                                        if (target_unit.Enchant("障壁"))
                                        {
                                            // The barrier cuts 10% per level, rounded up, with at
                                            // least 1: 50 damage against 障壁 2 loses 10.
                                            damage -= Math.Max(1, Math.Ceiling(damage * 0.1 * target_unit.EnchantLevel("障壁")));
                                        }
                                        if (target_unit.Stack("石化") > 0)
                                        {
                                            // Petrification sets damage to 1 after the barrier; 無効
                                            // or 盾 below can still change it.
                                            damage = 1;
                                        }
                                        if (target_unit.Stack("無効") > 0)
                                        {
                                            target_unit.DownStack("無効", 1);
                                            // 無効 cancels the hit and spends one stack; otherwise 盾
                                            // spends one and keeps a quarter rounded up (40
                                            // becomes 10).
                                            damage = 0;
                                            Drawer.log.Add(target_unit.name + "には無効。（無効：" + target_unit.Stack("無効") + ")");
                                        }
                                        else if (target_unit.Stack("盾") > 0)
                                        {
                                            target_unit.DownStack("盾", 1);
                                            damage = Math.Ceiling(damage * 0.25);
                                            Drawer.log.Add(target_unit.name + "の盾。（盾：" + target_unit.Stack("盾") + ")");
                                        }
                                    }
                                    // HP drops even when damage is 0, and the log still reports
                                    // the hit.
                                    target_unit.hp -= damage;
                                    Drawer.log.Add("-" + target_unit.name + "に " + damage + "ダメージ。(HP：" + target_unit.hp + ")");

                                    if (me.Enchant("吸収"))
                                    {
                                        // 吸収 heals floor(damage × 0.1 × level): 80 damage at level
                                        // 2 heals 16, capped at maximum HP.
                                        double re = Math.Floor(damage * 0.1 * me.EnchantLevel("吸収"));
                                        me.hp += re;
                                        Drawer.log.Add("-" + me.name + "のHP" + re + "回復。(HP：" + me.hp + ")");
                                        if (me.hp > me.mhp) me.hp = me.mhp;
                                    }
                                    // A follow-up fires when damage exceeds 20% of the target's
                                    // maximum HP. Its level comes from the caster's first 追撃
                                    // ability (0 if none), and its power is floor(max HP × level ×
                                    // 0.15): 1000 at level 2 gives 300. It aims at the enemy
                                    // front, and the name check stops it from chaining.
                                    if (me.Enchant("追撃") && target_unit.mhp * 0.2 < damage && name != "追撃")
                                    {
                                        //追撃分の計算
                                        int rev = 0;
                                        foreach (CBattleMagic i2 in me.Magic())
                                        {
                                            if (i2.name == "追撃")
                                            {
                                                rev = i2.level;
                                                break;
                                            }
                                        }

                                        CBattleMagic battlemagic = new CBattleMagic("追撃", rev, Math.Floor(target_unit.mhp * rev * 0.15), 1, "敵", "攻撃", false, Drawer);
                                        battlemagic.Use(me, unitlist);
                                    }
                                    if (name == "濁流")
                                    {
                                        // 濁流 also lowers maximum HP by the damage dealt; current
                                        // HP is not re-capped here.
                                        target_unit.mhp -= damage;
                                        Drawer.log.Add("-" + target_unit.name + "の最大HPが" + damage + "減少。(最大HP：" + target_unit.mhp + ")");
                                        Identify(name);
                                    }
                                    //聖杯
                                    if (name == "聖杯")
                                    {
                                        // 聖杯 heals the caster by the damage dealt, up to maximum
                                        // HP.
                                        me.hp += damage;
                                        if (me.hp > me.mhp) me.hp = me.mhp;
                                        Drawer.log.Add("-" + me.name + "のHP" + damage + "回復。(HP：" + me.hp + ")");
                                    }
                                    //呪詛
                                    if (target_unit.Stack("呪詛") > 0)
                                    {
                                        // A cursed target reflects ceil(damage × stacks × 0.1)
                                        // onto the caster: 40 damage with 呪詛 3 costs 12.
                                        double ree = Math.Ceiling(damage * target_unit.Stack("呪詛") * 0.1);
                                        me.hp -= ree;
                                        Drawer.log.Add("-" + me.name + "のHPが" + ree + "減少。(HP：" + me.hp + ")");
                                    }

                                    //反撃
                                    if (target_unit.Stack("反撃") > 0 && name != "反撃スタック" && this.target != "自")
                                    {
                                        // The target strikes back with power equal to its 反撃 stack
                                        // count, and the stack is not spent. The 反撃スタック name guard
                                        // stops counters from bouncing forever, and 自-targeted
                                        // abilities do not provoke it.
                                        CBattleMagic battlemagic = new CBattleMagic("反撃スタック", target_unit.Stack("反撃"), target_unit.Stack("反撃"), 1, "敵", "攻撃", false, Drawer);
                                        battlemagic.Use(target_unit, unitlist);
                                    }

                                    //噴火
                                    if (name == "噴火" && this.target != "自")
                                    {
                                        // The backlash of level × 10 hits the caster's own side
                                        // (target 自), keeping this ability's area mode; the 自
                                        // target stops it from repeating.
                                        CBattleMagic battlemagic = new CBattleMagic(Name(), level, level * 10, 1, "自", "攻撃", alleffect, Drawer);
                                        battlemagic.Use(me, unitlist);
                                        Identify(name);
                                    }
                                }

                                //呪殺
                                if (name == "呪殺")
                                {
                                    // Sets HP to 0 whatever the damage was; the live flag is left
                                    // alone here.
                                    target_unit.hp = 0;
                                    Drawer.log.Add("-" + target_unit.name + "は死亡。");
                                }
                                //光熱
                                if (name == "光熱")
                                {
                                    // 光熱 grows its own attack by level after each target it
                                    // processes.
                                    attack += level; ;
                                }

                                //疾風
                                if (name == "疾風")
                                {
                                    // 疾風 shortens its own wait by 1 per target, never below 1; 重力
                                    // lengthens it by 5.
                                    wait -= 1;
                                    if (wait < 1) wait = 1;
                                }

                                //重力
                                if (name == "重力")
                                {
                                    wait += 5;
                                }

                                //流星
                                if (name == "流星")
                                {
                                    // Cuts the stored wait of the caster's counting abilities,
                                    // which affects future cycles only because now_wait is left
                                    // alone.
                                    foreach (CBattleMagic el3 in me.Magic())
                                    {
                                        if (el3.nowait) continue;
                                        el3.wait -= level;
                                        if (el3.wait < 1) el3.wait = 1;
                                    }
                                    Drawer.log.Add("-" + me.name + "のアクティブのウェイトが" + level + "減少。");
                                    Identify(name);
                                }
                                //天秤
                                if (name == "天秤")
                                {
                                    // Pulls the target's HP down to the caster's when it is
                                    // higher; it is never raised.
                                    if (target_unit.hp > me.hp)
                                    {
                                        target_unit.hp = me.hp;
                                        Drawer.log.Add("-" + target_unit.name + "のHPを" + target_unit.hp + "に。");
                                        Identify(name);

                                    }
                                }
                                //転身
                                if (name == "転身")
                                {
                                    if (target_unit.hp > me.hp)
                                    {
                                        // Swaps HP values only when the target has more.
                                        double temphp = target_unit.hp;
                                        target_unit.hp = me.hp;
                                        me.hp = temphp;
                                        Drawer.log.Add("-" + me.name + "のHPを" + me.hp + "に。");
                                        Drawer.log.Add("-" + target_unit.name + "のHPを" + target_unit.hp + "に。");
                                        Identify(name);
                                    }
                                }
                                //状態異常の処理
                                //感電者
                                if (target_unit.Stack("電撃") > 0)
                                {
                                    // Shock deals its stack count as extra damage on every 攻撃 hit
                                    // and is not consumed.
                                    target_unit.hp -= target_unit.Stack("電撃");
                                    Drawer.log.Add(target_unit.name + "は電撃ダメージ" + target_unit.Stack("電撃") + "を受けた。");
                                }


                                //睡眠中の物に攻撃
                                bool flag = false;
                                if (target_unit.Stack("睡眠") > 0)
                                {
                                    // Any attack wakes a sleeper or shatters ice completely. The
                                    // flags keep this same hit from re-applying 睡眠 or 凍結, so a 凍結
                                    // cast on a frozen unit only breaks the ice.
                                    target_unit.DownStack("睡眠", target_unit.Stack("睡眠"));
                                    Drawer.log.Add(target_unit.name + "は覚醒。");
                                    flag = true;

                                }

                                //凍結中の物に攻撃
                                bool flag2 = false;
                                if (target_unit.Stack("凍結") > 0)
                                {
                                    target_unit.DownStack("凍結", target_unit.Stack("凍結"));
                                    Drawer.log.Add(target_unit.name + "の氷が割れた。");
                                    flag2 = true;
                                }
                                // Applies this ability's stacks. The receiver's 解呪 blocks 悪性 ones,
                                // and 消散 on the receiver's opposing side blocks the rest. 明晰
                                // shifts 悪性 down by 1 and 良性 up by 1, and amounts below 1 are
                                // dropped: 毒 1 on a 明晰 unit is dropped, while 毒 3 becomes 2.
                                foreach (CBattleStack stack in this.stack)
                                {
                                    if (stack.Name() == "睡眠" && flag) continue;
                                    if (stack.Name() == "凍結" && flag2) continue;
                                    if (target_unit.Enchant("解呪") && DATA.status[stack.Name()]["属性"] == "悪性") continue;
                                    if (EnemyEnchant("消散", unitlist, Math.Abs(target_unit.jinei - 1)) > 0 && DATA.status[stack.Name()]["属性"] != "悪性") continue;

                                    // This local shadows the level field, so inside this loop
                                    // level means the stack amount.
                                    int level = stack.Level();

                                    if (target_unit.Enchant("明晰") && DATA.status[stack.Name()]["属性"] == "悪性") level = Math.Max(0, level - 1);
                                    if (target_unit.Enchant("明晰") && DATA.status[stack.Name()]["属性"] == "良性") level = Math.Max(0, level + 1);

                                    if (level < 1) continue;


                                    target_unit.AddStack(stack.Name(), level);
                                    Drawer.log.Add("-" + target_unit.name + "は" + stack.Name() + "スタック" + level + "上昇。（" + stack.Name() + target_unit.Stack(stack.Name()) + ")");
                                    Identify(name);

                                }

                            }
                            else
                            {
                                //遅鈍
                                if (name == "遅鈍")
                                {
                                    // 遅鈍 and 停滞 behave identically: every ability of the target,
                                    // no-wait ones included, gains level on its wait with no cap.
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        mm.wait += level;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブのウェイトが" + level + "上昇。");
                                    Identify(name);
                                }
                                //停滞
                                if (name == "停滞")
                                {
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        mm.wait += level;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブのウェイトが" + level + "上昇。");
                                    Identify(name);
                                }
                                //加速
                                if (name == "加速")
                                {
                                    // 加速 cuts counting abilities' waits by level and 論理 by 1, both
                                    // floored at 1; either one identifies itself only at level 2
                                    // or higher.
                                    foreach (CBattleMagic el3 in target_unit.Magic())
                                    {
                                        if (el3.nowait) continue;
                                        el3.wait -= level;
                                        if (el3.wait < 1) el3.wait = 1;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブのウェイトが" + level + "減少。");
                                    if (level >= 2) Identify(name);
                                }
                                //論理
                                if (name == "論理")
                                {
                                    foreach (CBattleMagic el3 in target_unit.Magic())
                                    {
                                        if (el3.nowait) continue;
                                        el3.wait -= 1;
                                        if (el3.wait < 1) el3.wait = 1;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブのウェイトが1減少。");
                                    if (level >= 2) Identify(name);
                                }
                                //加熱
                                if (name == "加熱")
                                {
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        // Adds 5 per caster level to every ability of the target;
                                        // 衰弱 subtracts the same, stopping at 0 through the attack
                                        // setter.
                                        mm.attack += this.level * 5;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブの攻撃力が" + level * 5 + "増加。");
                                    Identify(name);
                                }
                                //衰弱
                                if (name == "衰弱")
                                {
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        mm.attack -= this.level * 5;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "のアクティブの攻撃力が" + level * 5 + "減少。");
                                    Identify(name);
                                }
                                //塗毒
                                if (name == "塗毒")
                                {
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        // Only the target's 攻撃 abilities gain poison, and it stays
                                        // in their stack lists for every later hit. Casting 塗毒 at
                                        // level 2 twice gives 毒 4 per hit.
                                        if (mm.zokusei == "攻撃") mm.AddStack("毒", level);
                                    }

                                    Drawer.log.Add("-" + target_unit.name + "のアクティブに毒スタック" + level + "を追加。");
                                    Identify(name);
                                }

                                //癒やし系
                                //速癒
                                if (name == "速癒")
                                {
                                    // Heals 20, 100 or 50 per level for 速癒, 治癒 and 清浄, capped at
                                    // maximum HP; the log shows the nominal amount.
                                    target_unit.hp += this.level * 20;
                                    if (target_unit.hp > target_unit.mhp) target_unit.hp = target_unit.mhp;
                                    Drawer.log.Add("-" + target_unit.name + "のHP" + this.level * 20 + "回復。（HP：" + target_unit.hp + "）");
                                    Identify(name);
                                }
                                //治癒
                                if (name == "治癒")
                                {
                                    target_unit.hp += this.level * 100;
                                    if (target_unit.hp > target_unit.mhp) target_unit.hp = target_unit.mhp;
                                    Drawer.log.Add("-" + target_unit.name + "のHP" + this.level * 100 + "回復。（HP：" + target_unit.hp + "）");
                                    Identify(name);
                                }
                                //清浄
                                if (name == "清浄")
                                {
                                    target_unit.hp += this.level * 50;
                                    if (target_unit.hp > target_unit.mhp) target_unit.hp = target_unit.mhp;
                                    Drawer.log.Add("-" + target_unit.name + "のHP" + this.level * 50 + "回復。（HP：" + target_unit.hp + "）");
                                    Identify(name);
                                }
                                //解呪
                                if (name == "解呪")
                                {
                                    // Strips every 悪性 stack by its full level.
                                    foreach (CBattleStack stack in target_unit.Stack())
                                    {
                                        if (DATA.status[stack.Name()]["属性"] == "悪性")
                                        {
                                            stack.StackDown(stack.Level());

                                        }
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "の悪性スタック消滅。");
                                    Identify(name);
                                }
                                //消散
                                if (name == "消散")
                                {
                                    // Like StartUp, 消散 with wait at most 1 becomes a standing
                                    // enchant, then strips every non-悪性 stack from the target.
                                    if (wait <= 1)
                                    {
                                        this.enchant = true;
                                        this.nowait = true;
                                        Drawer.log.Add(me.name + "は" + Name() + "を起動。");
                                    }
                                    foreach (CBattleStack stack in target_unit.Stack())
                                    {
                                        if (DATA.status[stack.Name()]["属性"] != "悪性")
                                        {
                                            stack.StackDown(stack.Level());
                                        }
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "の良性スタック消滅。");
                                    Identify(name);

                                }

                                //山彦（連撃回数上昇）
                                if (name == "山彦")
                                {
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        // Every other ability of the target gets one more hit per
                                        // use; 山彦 never raises itself.
                                        if (mm.name != "山彦") mm.continuos += 1;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "の連撃回数上昇。");
                                    Identify(name);
                                }
                                //増殖
                                if (name == "増殖")
                                {
                                    foreach (CBattleStack stack in target_unit.Stack())
                                    {
                                        if (DATA.status[stack.Name()]["属性"] != "悪性")
                                        {
                                            // 増殖 raises each non-悪性 stack on the target by level,
                                            // identifying once per stack; 瘴気 does the same for 悪性
                                            // stacks except 窒息.
                                            stack.StackUp(level);
                                            Identify(name);
                                        }
                                    }
                                }
                                //瘴気
                                if (name == "瘴気")
                                {
                                    foreach (CBattleStack stack in target_unit.Stack())
                                    {
                                        if (DATA.status[stack.Name()]["属性"] == "悪性" && stack.Name() != "窒息")
                                        {
                                            stack.StackUp(level);
                                            Identify(name);
                                        }
                                    }
                                }
                                //打消
                                if (name == "打消")
                                {
                                    if (target_unit.Magic().Count != 0)
                                    {
                                        // Resets the ability with the most progress (wait −
                                        // now_wait). With wait 10 and now 3 against wait 20 and
                                        // now 15, the first is reset to 10. If no progress is
                                        // positive, the first ability is reset.
                                        CBattleMagic mc = target_unit.Magic()[0];
                                        double maxprogress = 0;
                                        foreach (CBattleMagic mm in target_unit.Magic())
                                        {
                                            if (maxprogress < (mm.wait - mm.now_wait))
                                            {
                                                maxprogress = mm.wait - mm.now_wait;
                                                mc = mm;
                                            }
                                        }
                                        mc.now_wait = mc.wait;

                                        Drawer.log.Add("-" + target_unit.name + "の" + mc.Name() + "を打ち消した。");
                                        Identify(name);
                                    }
                                }
                                //充填
                                if (name == "充填")
                                {
                                    if (target_unit.Magic().Count > 0)
                                    {
                                        // Picks the ability furthest from firing (largest
                                        // now_wait, or the first one if none is positive) and cuts
                                        // it by 3 × level, which may go below zero.
                                        CBattleMagic mc = target_unit.Magic()[0];
                                        double minprogress = 0;
                                        foreach (CBattleMagic mm in target_unit.Magic())
                                        {
                                            if (minprogress < mm.now_wait)
                                            {
                                                minprogress = mm.now_wait;
                                                mc = mm;
                                            }
                                        }
                                        mc.now_wait -= level * 3;

                                        Drawer.log.Add("-" + target_unit.name + "の" + mc.Name() + "の残りウェイト" + level * 3 + "減少。（残ウェイト：" + mc.now_wait + ")");
                                        Identify(name);
                                    }
                                }
                                //瞑想
                                if (name == "瞑想")
                                {
                                    // Every ability of the target, including no-wait ones, has its
                                    // remaining count lowered by level.
                                    foreach (CBattleMagic mm in target_unit.Magic())
                                    {
                                        mm.now_wait -= level;
                                    }
                                    Drawer.log.Add("-" + target_unit.name + "の残りウェイト" + level + "減少。");
                                    Identify(name);
                                }
                                //封印
                                if (name == "封印")
                                {
                                    if (target_unit.Magic().Count != 0)
                                    {
                                        // Seals the highest-level ability; ties keep the earlier
                                        // one because the comparison is strict.
                                        CBattleMagic mc = target_unit.Magic()[0];
                                        double maxlevel = 0;
                                        foreach (CBattleMagic mm in target_unit.Magic())
                                        {
                                            if (maxlevel < mm.level)
                                            {
                                                maxlevel = mm.level;
                                                mc = mm;
                                            }
                                        }
                                        mc.canuse = false;
                                        Drawer.log.Add("-" + target_unit.name + "の" + mc.Name() + "を封印。");
                                        Identify(name);
                                    }

                                }
                                //送還
                                if (name == "送還")
                                {
                                    // Kills up to level non-master live units on the target's
                                    // side, front first, and stops early once none remain.
                                    int jinei = target_unit.jinei;
                                    for (int i2 = 0; i2 < level; i2++)
                                    {
                                        CBattleUnit t = SearchTopSummoningUnit(unitlist, jinei); ;
                                        if (t == null) break;
                                        t.hp = 0;
                                        t.live = false;
                                        Drawer.log.Add("-" + t.name + "は死亡。");
                                    }

                                }

                                // Same filters as the attack branch, but with no skip for amounts
                                // reduced to 0, so AddStack can receive 0 here.
                                foreach (CBattleStack stack in this.stack)
                                {
                                    if (target_unit.Enchant("解呪") && DATA.status[stack.Name()]["属性"] == "悪性") continue;
                                    if (EnemyEnchant("消散", unitlist, Math.Abs(target_unit.jinei - 1)) > 0 && DATA.status[stack.Name()]["属性"] != "悪性") continue;

                                    int level = stack.Level();

                                    if (target_unit.Enchant("明晰") && DATA.status[stack.Name()]["属性"] == "悪性") level = Math.Max(0, level - 1);
                                    if (target_unit.Enchant("明晰") && DATA.status[stack.Name()]["属性"] == "良性") level = Math.Max(0, level + 1);
                                    target_unit.AddStack(stack.Name(), level);
                                    Drawer.log.Add("-" + target_unit.name + "は" + stack.Name() + "スタック" + level + "上昇。（" + stack.Name() + target_unit.Stack(stack.Name()) + ")");
                                    Identify(name);

                                }
                            }
                        }
                        //裂傷
                        int SPN = EnemyEnchant("裂傷", unitlist, Math.Abs(me.jinei - 1));
                        // For each target processed, an opposing 裂傷 enchant makes the opposing
                        // master answer with a hit of 5 × level at its enemy front. The name
                        // checks stop the counter from chaining: 裂傷 2 gives a 10-power hit.
                        if (SPN > 0 && this.name != "裂傷" && name != "反撃スタック" && name != "追撃")
                        {
                            CBattleMagic battlemagic = new CBattleMagic("裂傷", SPN, SPN * 5, 1, "敵", "攻撃", false, Drawer);
                            if (SearchMaster(Math.Abs(me.jinei - 1), unitlist).live) battlemagic.Use(SearchMaster(Math.Abs(me.jinei - 1), unitlist), unitlist);
                        }
                    }
                }
                // After each loop pass (a 継続 start breaks out before this), 舞踊 trims 1 off each of
                // the caster's counting waits, floored at 1, whatever level 舞踊 has.
                int PN = me.EnchantLevel("舞踊");
                if (PN > 0 && this.name != "裂傷" && name != "反撃スタック" && name != "追撃")
                {
                    foreach (CBattleMagic i2 in me.Magic())
                    {
                        if (i2.nowait) continue;
                        i2.wait -= 1;
                        if (i2.wait < 1) i2.wait = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first master on the side, or null when the side has none.
        /// </summary>
        public CBattleUnit SearchMaster(int jinei, List<CBattleUnit> unitlist)
        {
            foreach (CBattleUnit el in unitlist)
            {
                if (el.jinei == jinei && el.master)
                    return el;
            }
            return null;
        }
        /// <summary>
        /// count starts at 15 and drops for each live unit on the side; the call refuses once 15
        /// are found. With 14 live allies the unit is added, making 15.
        /// </summary>
        public bool Summon(int jinei, CBattleUnit tempunit, List<CBattleUnit> unitlist)
        {
            int count = 15;
            foreach (CBattleUnit unit in unitlist)
            {
                if (unit.jinei == jinei && unit.live)
                    count -= 1;

                if (count <= 0) return false;
            }

            unitlist.Add(tempunit);

            return true;
        }

        /// <summary>
        /// Static, so the silence countdown and its once-only flag are shared by every instance.
        /// </summary>
        public static int SilenceCount = 0;
        public static bool Silenceuse = false;

        /// <summary>
        /// Chooses the live unit of the side with the lowest position. With no live unit, it falls
        /// back to the list element at index |jinei−1|, which may be dead and is then skipped by
        /// Use's live check.
        /// </summary>
        private CBattleUnit SearchTopUnit(List<CBattleUnit> unitList, int jinei)
        {
            List<CBattleUnit> List = new List<CBattleUnit>();

            foreach (CBattleUnit unit in unitList)
            {
                if (unit.jinei == jinei && unit.live)
                {
                    List.Add(unit);
                }
            }

            int pos = 999999;
            CBattleUnit target = unitList[Math.Abs(jinei - 1)];

            foreach (CBattleUnit i in List)
            {
                if (i.position < pos)
                {
                    target = i;
                    pos = i.position;
                }
            }
            return target;
        }
        /// <summary>
        /// Same front-most search restricted to live non-masters, returning null when there are
        /// none, which ends 送還's loop.
        /// </summary>
        private CBattleUnit SearchTopSummoningUnit(List<CBattleUnit> unitList, int jinei)
        {
            List<CBattleUnit> List = new List<CBattleUnit>();

            foreach (CBattleUnit unit in unitList)
            {
                if (unit.jinei == jinei && unit.live && !unit.master)
                {
                    List.Add(unit);
                }
            }

            int pos = 999999;
            if (List.Count == 0) return null;
            CBattleUnit target = List[0];

            foreach (CBattleUnit i in List)
            {
                if (i.position < pos)
                {
                    target = i;
                    pos = i.position;
                }
            }
            return target;
        }

        /// <summary>
        /// Scans every unit, dead ones included, for the minimum and maximum positions, then
        /// returns one in front or one behind. Positions 2, 5 and 7 give 1 (top) or 8. The maximum
        /// starts at 0, so a back position is always at least 1.
        /// </summary>
        private int GetPosition(List<CBattleUnit> unitList, bool top)
        {
            int n = 999999;
            int n2 = 0;
            foreach (CBattleUnit unit in unitList)
            {
                if (unit.position < n)
                {
                    n = unit.position;
                }
                if (unit.position > n2)
                {
                    n2 = unit.position;
                }
            }
            if (top) return n - 1;
            else return n2 + 1;
        }
        /// <summary>
        /// Returns every unit of the side, dead ones included.
        /// </summary>
        private List<CBattleUnit> SearchAllUnit(List<CBattleUnit> unitList, int jinei)
        {
            List<CBattleUnit> List = new List<CBattleUnit>();

            foreach (CBattleUnit unit in unitList)
            {
                if (unit.jinei == jinei)
                {
                    List.Add(unit);
                }
            }
            return List;
        }
        /// <summary>
        /// Returns the enchant level of the first unit on the given side that has the enchant,
        /// without summing across units; it returns 0 when none has it.
        /// </summary>
        private int EnemyEnchant(string enchantname, List<CBattleUnit> unitList, int enemy_jinei)
        {
            foreach (CBattleUnit unit in unitList)
            {
                if (unit.jinei == enemy_jinei)
                    if (unit.Enchant(enchantname)) return unit.EnchantLevel(enchantname);
            }
            return 0;
        }
    }
}
