/*
 * Builds and checks letter grids in which each column is a stack. In MapForGen and MapForCheck,
 * the first index is the height within a column, the second is the column, and '-' marks an empty
 * cell. GenerateLevel places each word as a path of 8-neighbour cells, inserting letters into
 * columns and pushing the letters above upward. CheckBadAnswerEntrance copies the grid and tries
 * the orders of finding and removing words, collapsing columns after each removal, to detect
 * orders that leave the remaining words untraceable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// for Editor
/// </summary>
public class LevelFactory:MonoBehaviour
{
	string[] Words = new string[] { "Hi", "Studio", "Games" };
	List<string> wordList = new List<string>();
	char[,] MapForGen;
	char[,] MapForCheck;
	int mapSize = 4;
	System.Random randomInt=new System.Random();
	/// <summary>
	/// Holds the cells of the word being placed; on backtrack they are used to recompute
	/// highestPosInLines.
	/// </summary>
	List<Vec2> curWordPos = new List<Vec2>();
	Vec2 curWordStartPos;
	char nullChar = '-';
	/// <summary>
	/// Letter count per column. It is also the insertion limit, since a letter may go at any height
	/// up to this count.
	/// </summary>
	int[] fillCountInLines;
	/// <summary>
	/// Highest height used in each column by the word currently being placed, or -1 when none;
	/// reset for each word.
	/// </summary>
	int[] highestPosInLines;
	private static int CheckStageID = 0;

    /// <summary>
    /// Words are placed in order on a fresh grid. A word with no path is skipped, and later words
    /// still go in.
    /// </summary>
    public void GenerateLevel(int mapSize, string[] words)
    {
    	CheckStageID = 0;
    	this.mapSize = mapSize;
    	Words = words;
    	InitiateMap();
    	for (int i = 0; i < Words.Length; i++)
    	{
    		FillNewWord(Words[i]);
    	}
    }

	void InitiateMap(){
		MapForGen = new char[mapSize, mapSize];
		fillCountInLines = new int[mapSize];
		for (int i = 0; i < mapSize; i++) {
			for (int j = 0; j < mapSize; j++) {
				MapForGen [i, j] = nullChar;
			}
		}
	}

	public void FillNewWord(string word){
		List<Vec2> rootList = GetRootList ();
		highestPosInLines = new int[mapSize];
		for (int i = 0; i < mapSize; i++) {
			highestPosInLines [i] = -1;
		}
		
		// Tries random roots until one leads to a full path. Each root's height and count are
		// booked before the recursion and undone if it fails.
		while (rootList.Count != 0) {
			Vec2 CurPos = rootList [GetRandomInt (rootList.Count)];
			curWordPos.Add (CurPos);
			highestPosInLines [CurPos.y] = CurPos.x;
			fillCountInLines [CurPos.y]++;

			curWordStartPos = CurPos;

			if (FillWordRecursion (0, CurPos, word.Length)) {
				break;
			}else {
				curWordPos.Remove (CurPos);
				highestPosInLines [CurPos.y] = -1;
				fillCountInLines [CurPos.y] --;
			}
			rootList.Remove (CurPos);
		}
		if (rootList.Count == 0) {		// no root led to a placement: the word is not written
			return;
		}
		bool ReverseWord = GetRandomInt (2) == 0;
		
		for (int i = 0; i < word.Length; i++) {
			// Inserting at an occupied height moves each letter above it up by one, working from
			// the top so no letter is overwritten. With mapSize 4, column A,B,-,- and insertion at
			// height 0 becomes A,A,B,- before the new letter replaces the first A.
			if(MapForGen[curWordStartPos.x, curWordStartPos.y] != nullChar){
				for (int j = fillCountInLines[curWordStartPos.y]; j > curWordStartPos.x; j--) {
					if(MapForGen[j-1, curWordStartPos.y] != nullChar){
						MapForGen[j, curWordStartPos.y] = MapForGen[j-1, curWordStartPos.y];
					}
				}
			}

			if (ReverseWord) {
				MapForGen [curWordStartPos.x, curWordStartPos.y] = word [word.Length - 1 - i];
			}
			else {
				MapForGen [curWordStartPos.x, curWordStartPos.y] = word [i];
			}
			curWordStartPos = curWordStartPos.Child;
		}
		curWordPos.Clear ();
	}
	/// <param name="ParentCharIndex">已填入字元數量</param>
	/// <param name="ParentPos">父字元位置</param>
	/// <returns></returns>
	bool FillWordRecursion(int ParentCharIndex, Vec2 ParentPos, int wordLength){
		// A one-letter word, or the last letter of a longer one, needs no further cell.
		if (ParentCharIndex == wordLength - 1) {
			return true;
		}
		List<Vec2> childList = new List<Vec2>();
		for (int i = -1; i <= 1; i++) {
			for (int j = -1; j <= 1; j++) {
				// A child must be inside the grid and in a column that is neither full nor cut. It
				// must sit no higher than that column's count, so it stacks on existing letters,
				// and above this word's letters already in the column, so inserting it cannot push
				// them. The centre cell fails the last test because its height equals the column's
				// mark.
				if(ParentPos.x + i >= 0 && ParentPos.x + i < mapSize
				   && ParentPos.y + j >= 0 && ParentPos.y + j < mapSize
				   && ifLineFull(ParentPos.y + j) == false
				   && ifCutMap(ParentPos.y + j) == false
				   && ParentPos.x + i <= fillCountInLines[ParentPos.y + j]
				   && ParentPos.x + i > highestPosInLines[ParentPos.y + j]
				   ){
					childList.Add(new Vec2(ParentPos.x + i, ParentPos.y + j));
				}
			}
		}
		if(childList.Count == 0){
			return false;
		}

		while(childList.Count != 0){
			Vec2 CurPos = childList[GetRandomInt(childList.Count)];
			curWordPos.Add(CurPos);
			highestPosInLines[CurPos.y] = CurPos.x;
			fillCountInLines[CurPos.y]++;
			// Vec2 is a reference type here, so this link on the parent survives the call. After a
			// failed candidate, the next candidate overwrites it.
			ParentPos.Child = CurPos;

			if(FillWordRecursion(ParentCharIndex + 1 , CurPos, wordLength)){
				break;
			}
			else{
				curWordPos.Remove(CurPos);
				// The column's mark is recomputed from the cells still in curWordPos rather than
				// reset to -1, because earlier letters of the word may share the column.
				int tmpHighest = -1;
				for (int i = 0; i < curWordPos.Count; i++) {
					if(curWordPos[i].y == CurPos.y){
						if(curWordPos[i].x > tmpHighest){
							tmpHighest = curWordPos[i].x;
						}
					}
				}
				highestPosInLines[CurPos.y] = tmpHighest;
				fillCountInLines[CurPos.y]--;
			}
			childList.Remove(CurPos);
		}
		if(childList.Count == 0){
			return false;
		}
		return true;
	}

	List<Vec2> GetRootList(){
		List<Vec2> returnList = new List<Vec2>();
		for (int i = 0; i < mapSize; i++) {
			for (int j = 0; j < mapSize; j++) {
				if (ifLineFull (j) == false
				   && ifCutMap (j) == false) {
					// Offers height 0 or any height directly above an occupied cell, which covers
					// heights 0 up to the column's count, occupied ones included.
					if (i == 0) {
						returnList.Add (new Vec2 (i, j));
					}
				        else if (MapForGen [i - 1, j] != nullChar) {
						returnList.Add (new Vec2 (i, j));
					}
				}
			}
		}
		return returnList;
	}

	bool ifLineFull(int VerticalIndex){
		return fillCountInLines[VerticalIndex] == mapSize;
	}

	bool ifCutMap(int VerticalIndex){
		// A column one letter short of full is excluded unless it is an edge column or a neighbour
		// is already full. With mapSize 4, an inner column holding 3 letters passes when a
		// neighbour holds 4, and fails when its neighbours hold 2 and 3.
		if (fillCountInLines [VerticalIndex] == mapSize - 1) {
			if (VerticalIndex == 0 || VerticalIndex == mapSize - 1) {
				return false;
			}
			if (fillCountInLines[VerticalIndex - 1] == mapSize || fillCountInLines[VerticalIndex + 1] == mapSize) {
				return false;
			}
			return true;
		}
		return false;
	}

	int GetRandomInt(int y){
		return randomInt.Next(y);
	}
	/// <summary>
	/// For Chcking Editor Created Level
	/// </summary>
    public static bool ifMapStuck(char[,] map, int size, List<string> words)
    {
		// Returns false as soon as any word can be traced from a cell holding its first letter
		// along unrepeated 8-neighbour cells. It returns true only when no word can be traced; no
		// letters are removed during the check.
		List<Vec2> checkerSavePosList = new List<Vec2> ();
        List<Vec2> singleWordPosList = new List<Vec2>();
        Vec2 curRootPos = null;
        for (int i = 0; i < words.Count; i++)
        {
			FindCharFromMap (map, size, checkerSavePosList, words [i] [0]);
			while (checkerSavePosList.Count > 0) {
                singleWordPosList.Clear();
				curRootPos = checkerSavePosList [0];
                singleWordPosList.Add(curRootPos);
				if (FindSingleWord (map, size, words[i], singleWordPosList, 0, curRootPos)) {
					return false;
				} else {
					singleWordPosList.Remove (curRootPos);
					checkerSavePosList.Remove (curRootPos);
				}
			}
        }
        return true;
    }

    public static bool FindSingleWord(char[,] map, int size, string word, List<Vec2> wordPosList, int BeforeCharIndex, Vec2 ParentPos)
    {
        List<Vec2> checkList = new List<Vec2>();
		// Searches depth-first, and the path in wordPosList grows and shrinks with the search so
		// no cell is reused. Reaching index Length-2 means the last letter has just been matched.
		FindCharAround (wordPosList, checkList, ParentPos, word [BeforeCharIndex + 1], map, size);
        if (checkList.Count == 0)
        {
            return false;
        }
		while (checkList.Count > 0) {
			Vec2 curSavePos = checkList [0];
			wordPosList.Add (curSavePos);
			if (BeforeCharIndex == word.Length - 2) {
				return true;
			} else if (FindSingleWord(map, size, word, wordPosList, BeforeCharIndex + 1, curSavePos)) {
				return true;
			} else {
				wordPosList.Remove (curSavePos);
				checkList.Remove (curSavePos);
			}
        }
        return false;
    }
    public bool CheckBadAnswerEntrance()
    {
		Console.WriteLine ("CheckBadAnswerEntrance");
		// Rebuilds wordList from Words. Its count stays the full word count and is compared with
		// each stage's list in CheckStage.
		wordList.Clear();
		for (int i = 0; i < Words.Length; i++)
		{
			wordList.Add(Words[i]);
		}
		bool useFirstWord = false;
		bool BadMap = false;
		MapForCheck = new char[mapSize, mapSize];
		ReplaceMap(MapForGen, MapForCheck);


		return CheckStage(ref useFirstWord, wordList, ref BadMap);
    }
	private bool CheckStage(ref bool useFirstWord, List<string> LastWordList, ref bool BadMap)
	{
		int tmpID = CheckStageID++;
		Console.WriteLine("\nNewCheckStage ID: " + tmpID);
		Console.WriteLine("WordListCount: " + LastWordList.Count);
		if(LastWordList.Count == 0)
		{
			return true;
		}
		bool useWordInThisStep = false;
		// Snapshots the grid at stage entry. The snapshot is restored before each word and each
		// root, so every attempt starts from the same grid.
		char[,] RecordMapForCheck = new char[mapSize, mapSize];
		ReplaceMap(MapForCheck, RecordMapForCheck);
		List<string> wordList = new List<string>();
		for (int i = 0; i < LastWordList.Count; i++)
		{
			wordList.Add(LastWordList[i]);
		}
		List<Vec2> WordPosList = new List<Vec2>();
		for (int i = 0; i < LastWordList.Count; i++) {
			ReplaceMap (RecordMapForCheck, MapForCheck);
			List<Vec2> WordRootPosList = new List<Vec2> ();
			string Word = LastWordList [i];
			// The word under test is left out of the list passed down and appended back
			// afterwards, so deeper stages see only the other words.
			wordList.Remove (Word);
			FindCharFromMap (WordRootPosList, Word[0]);
			while (WordRootPosList.Count != 0) {
				ReplaceMap (RecordMapForCheck, MapForCheck);
				WordPosList.Clear ();
				// True once at least one word has been removed, that is, at every stage below the
				// top.
				if (LastWordList.Count < this.wordList.Count) {
					useFirstWord = true;
				} else {
					useFirstWord = false;
				}
				Vec2 RootPos = WordRootPosList [0];
				WordPosList.Add (RootPos);
				Console.WriteLine ("\nCheckStage ID:  " + tmpID);
				Console.WriteLine ("Find:  " + Word);
				if (FindWordRecursion(RecordMapForCheck, WordPosList, Word, 0, RootPos, Word.Length
				                      ,ref useFirstWord, ref useWordInThisStep, ref BadMap, wordList) == false) {			// Parent Children failed
					if (BadMap == true && useFirstWord == true) {
						return false;
					}
				}
				WordRootPosList.Remove (RootPos);
			}
			wordList.Add (Word);
		}
		// At a stage below the top where no remaining word was traced in full, this marks the map
		// bad; callers see the result through the shared ref flag and stop.
		if (useWordInThisStep == false && useFirstWord == true) {
			BadMap = true;
		}
		return true;
	}
	/// <summary>
	/// 遞迴回傳是否成功尋找下個字
	/// </summary>
	/// <param name="thisStepMap">進入檢查時地圖之狀態</param>
	public bool FindWordRecursion(char[,] thisStepMap, List<Vec2> WordPosList, string Word, int BeforeCharIndex, Vec2 ParentPos, int wordLength
	                              ,ref bool useFirstWord, ref bool useWordInThisStep, ref bool badAnswer, List<string> LastWordList)
	{
		List<Vec2> checkList = new List<Vec2>();
		FindCharAround(WordPosList, checkList, ParentPos, Word[BeforeCharIndex + 1]);
		Console.WriteLine(checkList.Count + "  " + Word[BeforeCharIndex + 1] + "  Around  " + Word[BeforeCharIndex]);
		// Finding no next letter is not a dead end here; the method returns true and the caller
		// moves on to the next root.
		if (checkList.Count == 0)
		{
			return true;
		}
		while (checkList.Count != 0)
		{
			Vec2 curPos = checkList[0];
			WordPosList.Add(curPos);
			// On the last letter, the word is removed from MapForCheck and the remaining words are
			// checked recursively. The grid is then restored from thisStepMap before the next
			// candidate is tried.
			if (BeforeCharIndex == wordLength - 2)
			{
				useWordInThisStep = true;
				DeleteWord(WordPosList);
				Console.WriteLine("Delete:  " + Word);
				PrintCheckAnswerMap();
				CheckStage(ref useFirstWord, LastWordList, ref badAnswer);
				ReplaceMap(thisStepMap, MapForCheck);
				if(badAnswer)
					return false;
			}
			else{
				if(FindWordRecursion(thisStepMap, WordPosList, Word, BeforeCharIndex + 1, curPos
				                  ,wordLength ,ref useFirstWord, ref useWordInThisStep, ref badAnswer, LastWordList) == false){
	                return false;
				}
	        }
			WordPosList.Remove(curPos);
		    checkList.Remove(curPos);
		}
		
		return true;
	}

	public void DeleteWord(List<Vec2> DeleteWordPosList)
	{
		for (int i = 0; i < DeleteWordPosList.Count; i++)
		{
			MapForCheck[DeleteWordPosList[i].x, DeleteWordPosList[i].y] = nullChar;
		}
		// Collapses each column toward height 0: an empty cell is swapped with the nearest letter
		// above it, and x jumps past the end once only empty cells remain above. For example,
		// A,-,B,- becomes A,B,-,-.
		for(int y = 0; y < mapSize; y++){
			for(int x = 0; x < mapSize - 1; x++){
				if(MapForCheck[x, y] == nullChar){
					for(int n = x + 1; n < mapSize ; n++){
						if(MapForCheck[n, y] != nullChar){
							char tmpChar = MapForCheck[n, y];
							MapForCheck[n, y] = MapForCheck[x, y];
							MapForCheck[x, y] = tmpChar;
							break;
						}
						else if(n == mapSize - 1){
							x = mapSize;
						}
					}
				}
			}
		}
	}

	public bool FindCharAround(List<Vec2> WordPosList, List<Vec2> saveList, Vec2 centerPos, char findChar)
	{
		// Looks at the 8 neighbours of centerPos, skipping cells already in WordPosList. Matches
		// are appended, and saveList is not cleared first.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (centerPos.x + i >= 0 && centerPos.x + i < mapSize && centerPos.y + j >= 0 && centerPos.y + j < mapSize)
				{
					if (i != 0 || j != 0)
					{
						if (MapForCheck[centerPos.x + i, centerPos.y + j] == findChar)
						{
							bool AlreadyExist = false;
							for (int k = 0; k < WordPosList.Count; k++)
							{
								if (WordPosList[k].x == centerPos.x + i && WordPosList[k].y == centerPos.y + j)
								{
									AlreadyExist = true;
									break;
								}
							}
							if (AlreadyExist == false)
							{
								saveList.Add(new Vec2(centerPos.x + i, centerPos.y + j));
							}
						}
					}
				}
			}
		}
		if (saveList.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public static bool FindCharAround(List<Vec2> WordPosList, List<Vec2> saveList, Vec2 centerPos, char findChar, char[,] map, int size)
	{
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (centerPos.x + i >= 0 && centerPos.x + i < size && centerPos.y + j >= 0 && centerPos.y + j < size)
				{
					if (i != 0 || j != 0)
					{
						if (map[centerPos.x + i, centerPos.y + j] == findChar)
						{
							bool AlreadyExist = false;
							for (int k = 0; k < WordPosList.Count; k++)
							{
								if (WordPosList[k].x == centerPos.x + i && WordPosList[k].y == centerPos.y + j)
								{
									AlreadyExist = true;
									break;
								}
							}
							if (AlreadyExist == false)
							{
								saveList.Add(new Vec2(centerPos.x + i, centerPos.y + j));
							}
						}
					}
				}
			}
		}
		if (saveList.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public bool FindCharFromMap(List<Vec2> saveList, char findChar)
	{
		// Unlike the static overload, this does not clear saveList before appending.
		for (int x = 0; x < mapSize; x++)
		{
			for (int y = 0; y < mapSize; y++)
			{
				if (MapForCheck[x, y] == findChar)
				{
					saveList.Add(new Vec2(x, y));
				}
			}
		}
		if (saveList.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// For RTE Level
	/// </summary>
	/// <returns><c>true</c>, if char from map was found, <c>false</c> otherwise.</returns>
	/// <param name="saveList">Save list.</param>
	/// <param name="findChar">Find char.</param>
	public static bool FindCharFromMap(char[,] map, int size, List<Vec2> saveList, char findChar)
	{
		saveList.Clear();
		for (int x = 0; x < size; x++)
		{
			for (int y = 0; y < size; y++)
			{
				if (map[x, y] == findChar)
				{
					saveList.Add(new Vec2(x, y));
				}
			}
		}
		if (saveList.Count > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void ReplaceMap(char[,] template, char[,] duplicate)
	{
		for (int x = 0; x < mapSize; x++)
		{
			for (int y = 0; y < mapSize; y++)
			{
				duplicate[x, y] = template[x, y];
			}
		}
	}

	public void PrintCheckAnswerMap()
	{
		// Prints the highest row first with columns across, so letters appear stacked up from the
		// bottom line.
		for (int y = mapSize - 1; y >= 0; y--)
		{
			for (int x = 0; x < mapSize; x++)
			{
				Console.Write(MapForCheck[y, x] + "  ");
			}
			Console.WriteLine();
		}
		Console.WriteLine();
		Console.WriteLine();
	}

	public void SetMap()
	{
		Words = new string[]{ "KINDOM", "TIGER", "DRAGON", "PHALANX" };
		string input = 
						 "HPLKNTAAAOGINDGEXROI-RDMN";
		// Reads the string row by row as [i * mapSize + j]. The string holds 25 characters, which
		// matches a mapSize of 5, and MapForGen must already exist from InitiateMap.
		for (int i = 0; i < mapSize; i++) {
			for (int j = 0; j < mapSize; j++) {
				MapForGen [i,j] = input [i * mapSize + j];
			}
		}
	}
	public void MapInfo()
	{
		string mapInfo = string.Empty;
		// Writes MapForGen in the same order SetMap reads it, so the printed string can be used as
		// SetMap's input.
		for (int i = 0; i < mapSize; i++) {
			for (int j = 0; j < mapSize; j++) {
				mapInfo+= MapForGen [i,j];
			}
		}
		print ("MapInfo : "+mapInfo);
	}
}
