/// <summary>
/// Stores two click thresholds for each of 51 levels in a 51-by-2 table and turns a level's click
/// count into a trophy rank. InitTrophies must run before any lookup, since it fills rows 0 to 50
/// with a gold limit in column 0 and a silver limit in column 1. GetTrophy checks those limits in
/// order: a count at or under gold gives 3, at or under silver gives 2, and anything higher gives
/// 1. GetTrophyLimit returns one raw limit, with column 0 for gold and 1 for silver.
/// </summary>
public static class TrophyData
{
  private static IntArray trophyData = new IntArray(51, 2);

  public static void InitTrophies()
  {
    TrophyData.SetTrophy(0, 2, 12);
    TrophyData.SetTrophy(1, 3, 13);
    TrophyData.SetTrophy(2, 2, 12);
    TrophyData.SetTrophy(3, 5, 15);
    TrophyData.SetTrophy(4, 6, 16);
    TrophyData.SetTrophy(5, 3, 13);
    TrophyData.SetTrophy(6, 3, 13);
    TrophyData.SetTrophy(7, 6, 16);
    TrophyData.SetTrophy(8, 6, 16);
    TrophyData.SetTrophy(9, 6, 16);
    TrophyData.SetTrophy(10, 2, 12);
    TrophyData.SetTrophy(11, 4, 14);
    TrophyData.SetTrophy(12, 2, 12);
    TrophyData.SetTrophy(13, 16, 26);
    TrophyData.SetTrophy(14, 6, 16);
    TrophyData.SetTrophy(15, 12, 22);
    TrophyData.SetTrophy(16, 9, 19);
    TrophyData.SetTrophy(17, 7, 17);
    TrophyData.SetTrophy(18, 9, 19);
    TrophyData.SetTrophy(19, 2, 12);
    TrophyData.SetTrophy(20, 7, 17);
    TrophyData.SetTrophy(21, 5, 15);
    TrophyData.SetTrophy(22, 11, 21);
    TrophyData.SetTrophy(23, 0, 10);
    TrophyData.SetTrophy(24, 3, 12);
    TrophyData.SetTrophy(25, 2, 12);
    TrophyData.SetTrophy(26, 12, 22);
    TrophyData.SetTrophy(27, 4, 14);
    TrophyData.SetTrophy(28, 5, 15);
    TrophyData.SetTrophy(29, 10, 20);
    TrophyData.SetTrophy(30, 14, 24);
    TrophyData.SetTrophy(31, 7, 17);
    TrophyData.SetTrophy(32, 10, 20);
    TrophyData.SetTrophy(33, 4, 14);
    TrophyData.SetTrophy(34, 9, 19);
    TrophyData.SetTrophy(35, 5, 15);
    TrophyData.SetTrophy(36, 11, 21);
    TrophyData.SetTrophy(37, 5, 15);
    TrophyData.SetTrophy(38, 13, 23);
    TrophyData.SetTrophy(39, 5, 15);
    TrophyData.SetTrophy(40, 11, 21);
    TrophyData.SetTrophy(41, 7, 17);
    TrophyData.SetTrophy(42, 20, 30);
    TrophyData.SetTrophy(43, 7, 17);
    TrophyData.SetTrophy(44, 1, 11);
    TrophyData.SetTrophy(45, 5, 15);
    TrophyData.SetTrophy(46, 11, 21);
    TrophyData.SetTrophy(47, 3, 13);
    TrophyData.SetTrophy(48, 4, 14);
    TrophyData.SetTrophy(49, 13, 23);
    TrophyData.SetTrophy(50, 9, 19);
  }

  private static void SetTrophy(int levelIndex, int goldCount, int silverCount)
  {
    TrophyData.trophyData.SetIndex(levelIndex, 0, goldCount);
    TrophyData.trophyData.SetIndex(levelIndex, 1, silverCount);
  }

  public static int GetTrophyLimit(int levelIndex, int trophy)
  {
    return TrophyData.trophyData.GetIndex(levelIndex, trophy);
  }

  public static int GetTrophy(int levelIndex, int clickCount)
  {
    // Level 0 has limits 2 and 12, so 2 clicks give 3, 5 give 2 and 13 give 1.
    if (clickCount <= TrophyData.trophyData.GetIndex(levelIndex, 0))
      return 3;
    if (clickCount <= TrophyData.trophyData.GetIndex(levelIndex, 1))
      return 2;
    return 1;
  }
}
