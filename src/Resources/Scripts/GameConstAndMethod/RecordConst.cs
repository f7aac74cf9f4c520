/// <summary>
/// Record const.
/// </summary>
public abstract class RecordConst
{
	private const string LetterLevel = "letterlevel";
	public const string FirstRunInit = "FirstRun";
	public const string SwipeMention = "SwipeMention";
	public const string StackMention = "StackMention";
	public const string FirstHTP = "FirstHTP";
	public const string HaveClickRate = "HaveClickRate";
	public const string VersionUpdate = "VersionRun";
    public const string FBShareOnce = "FBShare";
    public const string TwitterShareOnce = "TwitterShare";
    public const string ShareStage = "ShareIndex";
    /// <summary>
    /// Builds the per-mode level record key: index 4 gives "4letterlevel". GameCheat and GameMethod
    /// read and write this key under GameConst.AppRecorder.
    /// </summary>
    public static string GetLevelRecordKey(int index)
    {
        return index.ToString() + LetterLevel;
    }
    #region IAP可解鎖關卡包
    //收錄此物品的記錄
    private const string LetterUnlockGoodkey = "letter_";
    //解鎖此關卡包的物品
    private const string LetterUnlockItemkey = "letter_";

    /// <summary>
    /// Both prefixes are "letter_", so this returns the same string as GetLevelUnlockItemKey for
    /// the same index.
    /// </summary>
    public static string GetLevelUnlockGoodKey(int index)
    {
        return RecordConst.LetterUnlockGoodkey + index.ToString();
    }

    public static int GetPackIDByGoodKey(string goodid)
    {
        // Only the last character is parsed, so "letter_7" gives pack 7. An id without the prefix
        // gives 4, and a non-digit last character makes int.Parse throw.
        if(goodid.StartsWith(RecordConst.LetterUnlockGoodkey))
		{
			return int.Parse(goodid[goodid.Length - 1].ToString());
		}
		return 4;
    }

    public static string GetLevelUnlockItemKey(int index)
    {
        return RecordConst.LetterUnlockItemkey + index.ToString();
    }
    #endregion
}
