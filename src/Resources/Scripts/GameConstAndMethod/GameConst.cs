/*
 * Holds shared constants: storage section and key names, level limits, layout size tables and
 * share texts. It also has two helpers that build a storage key by appending an index to a fixed
 * prefix.
 */
using UnityEngine;

public abstract class GameConst {
    ///Recorder
    public const string AppRecorder = "apprecorder";
    public const string HintItemName = "hint";
	/// <summary>
	/// Private, so the hint section name is reached only through GetHintRecorder.
	/// </summary>
	private const string HintRecorder = "hintrecorder";
    ///LangFromBase
    public const string English = "eng";
	///Level
	public const int InitLevel = 1;
	public const string LevelPack = "levelpack";
    /// <summary>
    /// GameMethod.CheckUnlockPackOnWin fires on level 301, one past this value.
    /// </summary>
    public const int UnlockPackLevel = 300;
    /// <summary>
    /// The top level that GameCheat.GotoLevel accepts, and the record value that the unlock cheats
    /// write.
    /// </summary>
    public const int BreakLevel = 500;
    public const int BreakMainLevel = 26;
    public const int BreakSubLevel = 20;
    public static Vector2 CBPoolSize = new Vector2(858, 858);
    public static int[] CBImageSize = { 0, 0, 420, 280, 0, 0, 0, 0 };
    public static int[] CBFontSize = { 0, 0, 225, 170, 135, 115, 75, 60 };
    public static int[] Distance = { 
                                     20,40, 
                                     120,200,280,360, 
                                     480,600,720,840,960,
                                     1080, 1320, 1480, 1640,1800,1960,
                                     2120,2600, 2800,3000,3200,3400,3600,3800, 4760, 5000, 5240, 5480, 5720 };
    //DailyLevel
	public const string DailyRecorder = "dailyrecorder";
    public const int LastDailyLevel = 352;
    public const string DailyLevel = "dl";
    public const int Year = 2015;
    public const int Month = 12;
    public const int Day = 29;
    //Social Share
    public const string FBInviteTitle = "Word Smart - Brain Training Game";
    public const string FBInviteMessage = "Find hidden words! Be a real Word Puzzle Expert!";
    public const string TwitterShareMassage = "Word Smart\nA brain training game to find hidden words! Challenge your brain and be a real Word Puzzle Expert!";
    /// <summary>
    /// Index 5 gives "hintrecorder5", so each mode gets its own hint section.
    /// </summary>
    public static string GetHintRecorder(int index)
    {
        return HintRecorder + index.ToString();
    }

	/// <summary>
	/// Index 4 gives "levelpack4".
	/// </summary>
	public static string GetLevelFileCateg(int index){
		return LevelPack + index.ToString();
	}
}
