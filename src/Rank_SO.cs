/*
 * Holds a fixed table of XP thresholds indexed by rank and answers lookups for the current and the
 * next rank. The table is filled only by Init, which runs only through the static CreateInstance.
 * An instance made any other way keeps a null table, and every lookup on it throws.
 */
using UnityEngine;

public class Rank_SO : ScriptableObject
{
    private int[] _ranks;

    public static Rank_SO CreateInstance()
    {
        Rank_SO instance = ScriptableObject.CreateInstance<Rank_SO>();
        instance.Init();
        return instance;
    }

    private void Init()
    {
        // 52 slots cover ranks 0 to 51, with the values rising at each rank.
        _ranks = new int[52];

        _ranks[0] = 0;
        _ranks[1] = 550;
        _ranks[2] = 660;
        _ranks[3] = 1160;
        _ranks[4] = 1760;
        _ranks[5] = 2500;
        _ranks[6] = 3340;
        _ranks[7] = 4300;
        _ranks[8] = 5380;
        _ranks[9] = 6580;
        _ranks[10] = 7880;
        _ranks[11] = 9300;
        _ranks[12] = 10820;
        _ranks[13] = 12460;
        _ranks[14] = 14220;
        _ranks[15] = 16060;
        _ranks[16] = 18020;
        _ranks[17] = 20100;
        _ranks[18] = 22260;
        _ranks[19] = 24540;
        _ranks[20] = 26940;
        _ranks[21] = 29420;
        _ranks[22] = 32020;
        _ranks[23] = 34720;
        _ranks[24] = 37520;
        _ranks[25] = 40420;
        _ranks[26] = 43420;
        _ranks[27] = 46520;
        _ranks[28] = 49740;
        _ranks[29] = 53040;
        _ranks[30] = 56460;
        _ranks[31] = 59960;
        _ranks[32] = 63580;
        _ranks[33] = 67300;
        _ranks[34] = 71200;
        _ranks[35] = 75400;
        _ranks[36] = 79800;
        _ranks[37] = 84400;
        _ranks[38] = 89200;
        _ranks[39] = 94200;
        _ranks[40] = 99400;
        _ranks[41] = 104800;
        _ranks[42] = 110400;
        _ranks[43] = 116200;
        _ranks[44] = 122400;
        _ranks[45] = 130000;
        _ranks[46] = 139000;
        _ranks[47] = 150000;
        _ranks[48] = 163600;
        _ranks[49] = 180000;
        _ranks[50] = 200000;
        _ranks[51] = 1000000000;
    }

    public int GetNextRankXP(int currentRank)
    {
        // Example: currentRank 2 gives nextRank 3, which returns 1160.
        var nextRank = currentRank + 1;
        // At the last rank, 51, nextRank equals the length 52 and -1 signals that there is no
        // further rank. A currentRank above 51 still indexes past the end and throws.
        if (nextRank == _ranks.Length)
        {
            return -1;
        }

        return _ranks[nextRank];
    }

    public int GetCurrentRankXP(int currentRank)
    {
        // No range check: any rank outside 0 to 51 throws IndexOutOfRangeException.
        return _ranks[currentRank];
    }
}
