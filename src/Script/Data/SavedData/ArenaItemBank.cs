/*
 * Maps integer ids to arena item display names. The ids come in groups of tens (0-3, 10-13, 20-23,
 * 30-34). Ids between the groups, such as 4 or 15, are absent, and an indexer lookup on them
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Script.Data.SavedData
{
  public class ArenaItemBank
  {
    public Dictionary<int, string> ArenaItemDictionary;

    public ArenaItemBank()
    {
      ArenaItemDictionary = new Dictionary<int, string>()
      {
        {0,"Arena Top 1" },
        {1,"Arena Top 2" },
        {2,"Arena Top 3" },
        {3,"Arena Top 4" },
        {10,"Arena Middle 1" },
        {11,"Arena Middle 2" },
        {12,"Arena Middle 3" },
        {13,"Arena Middle 4" },
        {20,"Arena Bottom 1" },
        {21,"Arena Bottom 2" },
        {22,"Arena Bottom 3" },
        {23,"Arena Bottom 4" },
        {30,"Arena Announcer 1" },
        {31,"Arena Announcer 2" },
        {32,"Arena Announcer 3" },
        {33,"Arena Announcer 4" },
        {34,"Arena Announcer 5" }
      };
    }
  }
}
