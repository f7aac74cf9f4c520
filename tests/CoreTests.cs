/*
 * Tests three parts of the game's core inside the test process, with no game run: the level
 * generator's map and its stuck test, listener removal in the event dispatcher even during a
 * dispatch, and the one-instance rule of the base app.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class CoreTests
{
	/// <summary>
	/// GenerateLevel is called only as a statement here, so the map it built is read afterwards
	/// from the private MapForGen field by reflection.
	/// </summary>
	static char[,] Generate(LevelFactory factory, int size, string[] words)
	{
		factory.GenerateLevel(size, words);
		return (char[,])typeof(LevelFactory).GetField("MapForGen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(factory);
	}

	[Fact]
	public void LevelFactory_GeneratedMapIsNotStuck_EmptyMapIs_AWordWithNoRoomIsLeftOut()
	{
		Engine.Reset();
		var factory = new GameObject("factory").AddComponent<LevelFactory>();
		var words = new[] { "TREE", "LAKE", "MOON" };
		char[,] map = Generate(factory, 4, words);
		Assert.False(LevelFactory.ifMapStuck(map, 4, new List<string>(words)));

		map = Generate(factory, 3, words);   // 3x3: MOON has no room left; TREE and LAKE stay whole
		// TREE and LAKE give E,E,R,T and A,E,K,L, which sort to AEEEKLRT; these 8 letters fill 8
		// of the 9 cells, and every cell not marked '-' is counted, so MOON's four letters cannot
		// also be there.
		Assert.Equal("AEEEKLRT", new string(map.Cast<char>().Where(c => c != '-').OrderBy(c => c).ToArray()));

		var scrambled = new char[3, 3];
		// Row by row the grid reads TXE, XRX, EXQ: the only two E cells sit at opposite corners,
		// (0,2) and (2,0), never next to each other.
		for (int i = 0; i < 9; i++) scrambled[i / 3, i % 3] = "TXEXRXEXQ"[i];
		Assert.True(LevelFactory.ifMapStuck(scrambled, 3, new List<string> { "TREE" }));
	}

	[Fact]
	public void EventDispatcher_DeliversDataAndForgetsRemovedListeners_EvenWhileSending()
	{
		object got = null;
		int removedCalls = 0;
		AY_EventHandler removed = e => removedCalls++;
		AY_EventDispatcher.Instance.AddListener("core_test", e => got = e.data);
		AY_EventDispatcher.Instance.AddListener("core_test", removed);
		AY_EventDispatcher.Instance.RemoveListener("core_test", removed);
		AY_EventDispatcher.Instance.Dispatch("core_test", 42);
		Assert.Equal(42, got);
		Assert.Equal(0, removedCalls);

		// a handler that removes itself while the event is sent: the next listener still gets it
		int afterCalls = 0;
		AY_EventHandler once = null;
		// once is declared as null first so that the lambda can name itself when it removes
		// itself.
		once = e => AY_EventDispatcher.Instance.RemoveListener("core_once", once);
		AY_EventDispatcher.Instance.AddListener("core_once", once);
		AY_EventDispatcher.Instance.AddListener("core_once", e => afterCalls++);
		AY_EventDispatcher.Instance.Dispatch("core_once");
		Assert.Equal(1, afterCalls);
	}

	[Fact]
	public void BaseGameApp_ASecondCopyIsDestroyedWithItsObject()
	{
		Engine.Reset();
		var first = new GameObject("app").AddComponent<AY_BaseGameApp>();
		// Both copies exist before Engine.Step runs; after the step only the first is the instance
		// and the copy's GameObject can no longer be found.
		new GameObject("app copy").AddComponent<AY_BaseGameApp>();
		Engine.Step();
		Assert.Same(first, AY_BaseGameApp.GetInstance());
		Assert.Null(GameObject.Find("app copy"));
	}
}
