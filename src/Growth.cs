/*
 * Scores candidate variants of each surviving unit against a pool of weighted opponents, one
 * battle per Exec call, then picks the best variant for each unit. Set clears the candidate
 * groups, the opponent pool and the three cursors. The lists are then filled in the shape
 * UnitSet.Seityou builds, and Exec is called repeatedly until the group cursor passes the last
 * group. Result is read afterwards to get the top-scoring variant for a given unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace status10 {
	//歴代の勇者たちを現代に呼び出す
    static class Growth
    {
        public static List<List<UnitRoundRobin>> units = new List<List<UnitRoundRobin>>();
        public static List<EnemyRoundRobin> enemies = new List<EnemyRoundRobin>();
        /// <summary>
        /// Cursors: unit_num picks the candidate group, unit_upnum the candidate within it, and
        /// enemy_num the opponent.
        /// </summary>
        static int unit_num = 0;
        static int unit_upnum = 0;
        static int enemy_num = 0;
		
		//初期化
        public static void Set() {

            unit_num = 0;
            unit_upnum = 0;
            enemy_num = 0;
			
            units = new List<List<UnitRoundRobin>>();
            enemies = new List<EnemyRoundRobin>();
        }
		//歴代の勇者たちと現代を戦わす
        public static void Exec(CBattle battle) {
            int result;
			//歴代の勇者たちをラウンドロビンで与えて戦わせる
            if (unit_num < units.Count) {
                result = battle.Exec(units[unit_num][unit_upnum].unit, enemies[enemy_num].unit, false, false);

				//現代が勝ったら
                if (result == (int)BattleResult.PLAYER_WIN) units[unit_num][unit_upnum].win_point += enemies[enemy_num].win_point;
            } else return;
			
			//一人一人敵の全員と戦わせる
            enemy_num++;
            if (enemies.Count - 1 < enemy_num) {
                unit_upnum++;
                enemy_num = 0;
            }
            if (units[unit_num].Count - 1 < unit_upnum) {
                unit_num++;
                unit_upnum = 0;
            }
        }
		//勇者の現代バージョン的なの
		//unitの魔力情報だけ取っつけたバージョンを返す
        public static Cunit Result(Cunit unit) {

            // Groups are matched by the name on their first entry.
            foreach (var x in units) {
                if (x[0].unit.name != unit.name)
                    continue;
                double maxpoint = 0;
                // Starts from a fresh wrapper of the passed unit with zero points, because the
                // comparison is strict. A group with no positive score returns that wrapper's
                // unit, and ties keep the earliest candidate.
                UnitRoundRobin maxround = new UnitRoundRobin(unit);
                foreach (var u in x) {
                    if (maxpoint < u.win_point) {
                        maxpoint = u.win_point;
                        maxround = u;
                    }
                }
                return maxround.unit;
            }

            // Null when no group carries this unit's name.
            return null;
        }
    }
}
