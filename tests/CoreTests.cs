using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void LevelFactory_GeneratedMapIsNotStuck_EmptyMapIs()
	{
		Engine.Reset();
		var factory = new GameObject("factory").AddComponent<LevelFactory>();
		var words = new[] { "TREE", "LAKE", "MOON" };
		factory.GenerateLevel(4, words);
		var map = (char[,])typeof(LevelFactory).GetField("MapForGen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(factory);
		Assert.False(LevelFactory.ifMapStuck(map, 4, new List<string>(words)));

		var scrambled = new char[3, 3];
		for (int i = 0; i < 9; i++) scrambled[i / 3, i % 3] = "TXEXRXEXQ"[i];
		Assert.True(LevelFactory.ifMapStuck(scrambled, 3, new List<string> { "TREE" }));
	}

	[Fact]
	public void EventDispatcher_DeliversDataAndForgetsRemovedListeners()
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
	}
}
