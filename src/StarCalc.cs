/*
 * Turns saved defeat turns into star ratings and unlock requirements. Tables indexed by enemy id 0
 * to MAX_ENEMY give the turn limits for three and for two stars, and the total stars needed to
 * unlock each enemy. GetAllStarNum sums the integer value of every enemy's rating, and the
 * requirement methods compare that total with the table.
 */
using UnityEngine;

public static class StarCalc {

    public const int MAX_ENEMY = 6; // デルムorinf
    public const int MAX_STAR = 18;

    // [無条件][ルカレ][ニャロン][ナタリー][ガイ][ユークリ][デルム]
    private static int[] _threeStarTurn = new int[] { 5, 5, 5, 5, 5, 5, 99};
    private static int[] _twoStarTurn = new int[] { 7, 7, 7, 7, 7, 7, 99};
    private static int[] _needStar = new int[] { 0, 2, 4, 6, 9, 13, 18};

    /// <summary>
    /// 星の数を取得
    /// </summary>
    /// <returns>The star.</returns>
    /// <param name="enemyId">Enemy identifier.</param>
    public static DefeatScoreRate GetStar(int enemyId) {
        if(SaveData.Instance.rush.IsDefeated(enemyId)) {
            int enemyTurn = SaveData.Instance.rush.GetDefeatTurn(enemyId);
            return GetStar(enemyId, enemyTurn);
        }
        return DefeatScoreRate.NONE;
    }

    // 開放に必要な星の数を取得
    public static int GetNeedStar(int enemyId) {
        return _needStar[enemyId];
    }

    public static DefeatScoreRate GetStar(int enemyId, int defeatedTurn) {
        int turn = defeatedTurn;
        // A turn count at or under the three-star limit is GOOD, at or under the two-star limit
        // NORMAL, otherwise BAD. With limits of 5 and 7, turn 6 gives NORMAL.
        if(_threeStarTurn[enemyId] >= turn) {
            return DefeatScoreRate.GOOD;
        } else if(_twoStarTurn[enemyId] >= turn) {
            return DefeatScoreRate.NORMAL;
        } else {
            return DefeatScoreRate.BAD;
        }
    }

    public static bool IsRequireStar (int enemyId) {
        int requireStarNum = GetRequireStarNum(enemyId);
        if (requireStarNum > 0) {
            return false;
        }
        return true;
    }

    public static int GetRequireStarNum (int enemyId) {
        int star = GetAllStarNum();
        int needStar = GetNeedStar(enemyId);
        // Example: a need of 9 with 7 stars owned returns 2; owning 10 returns 0, and
        // IsRequireStar then returns true.
        int diff = needStar - star;
        if (diff > 0) {
            return diff;
        }
        return 0;
    }

    public static int GetAllStarNum() {
        int ret = 0;
        for(int i = 0; i <= MAX_ENEMY; i++) {
            ret += (int)GetStar(i);
        }
        return ret;
    }
}
