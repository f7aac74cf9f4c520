using System.Reflection;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The UI framework through AY_ViewManager, with the project's prefabs (RedeemScreen is the screen under the dialogs).
public class ViewTests
{
	// as the start-up scene has it: the SDK started (GameApp.Awake), the manager on the UI root, its view root
	// under it, its serialized strings empty
	static AY_ViewManager Scene(string firstScreen = "RedeemScreen")
	{
		GameRun.Install();
		var ui = new GameObject("UI");
		ui.AddComponent<RectTransform>();
		var root = new GameObject("ViewRoot");
		root.AddComponent<RectTransform>();
		root.transform.SetParent(ui.transform);
		var mgr = ui.AddComponent<AY_ViewManager>();
		// viewRoot is private, so it is set by reflection, the way the scene's serialized
		// reference would set it.
		typeof(AY_ViewManager).GetField("viewRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mgr, root);
		mgr.defaultViewName = firstScreen;
		// Empty strings mean no screen or dialog is cached up front.
		mgr.explicitCacheScreens = mgr.explicitCacheDialogs = "";
		mgr.Init();
		// One frame so the default screen opens before the test acts.
		Engine.Step();
		return mgr;
	}

	static bool Click(string name) { return EventSystem.Send(name, "click"); }

	[Fact]
	public void PopupDialog_StacksOverOneOverlay_ClosingTheLastClosesIt()
	{
		var mgr = Scene();
		mgr.DefPopupDialog("StackDialog");
		Engine.Run(1);
		mgr.DefPopupDialog("SwipeDialog");
		Engine.Run(1);
		Assert.Equal(2, mgr.GetDialogCount());
		// Stacked dialogs share a single overlay.
		Assert.Single(Object.FindObjectsOfType<Overlay>());
		// Click answers false when no handler took the click.
		Assert.False(Click("btn_ExcuteRedeem"));   // the screen under them takes no touch

		mgr.DefCloseDialog();
		Engine.Run(1);
		Assert.Equal("StackDialog", mgr.GetCurrentDialogName());
		Assert.Single(Object.FindObjectsOfType<Overlay>());

		mgr.DefCloseDialog();
		Engine.Run(1);
		Assert.Equal(0, mgr.GetDialogCount());
		Assert.Empty(Object.FindObjectsOfType<Overlay>());
		Assert.True(Click("btn_ExcuteRedeem"));
	}

	[Fact]
	public void Effects_FirstScreenSlidesInWithNoneBefore_DialogByEffectTypeGetsItsArgs()
	{
		// No default screen, so the slide below runs with no screen to slide out. Errors stays
		// empty only if that case is handled.
		var mgr = Scene("");
		mgr.GotoScreen("RedeemScreen", AY_EffectType.SlideToLeft);
		Engine.Run(1);
		Assert.Equal("RedeemScreen", mgr.GetCurrentScreenName());
		Assert.Empty(Engine.Errors);

		mgr.PopupDialog("UnlockLetterDialog", AY_EffectType.FadeIn, "5");
		Engine.Run(1);
		// The "5" passed to PopupDialog reaches the dialog's text.
		Assert.Equal("The 5-letter pack is unlocked!", mgr.GetDialog("UnlockLetterDialog").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void ButtonClick_RunsItsBtnActionsEntry_UnkeyedButtonDoesNothing()
	{
		var mgr = Scene();
		mgr.DefPopupDialog("HelpDialog");
		Engine.Run(1);
		Assert.True(Click("btn_HTPHelp"));          // HelpDialog: opens HowToPlayDialog
		Engine.Run(1);
		Assert.Equal("HowToPlayDialog", mgr.GetCurrentDialogName());
		Assert.True(Click("btn_CloseDialog"));      // the top dialog's close button
		Engine.Run(1);
		Assert.Equal("HelpDialog", mgr.GetCurrentDialogName());

		mgr.CloseAllDialog();
		Engine.Step();
		Assert.True(Click("btn_ExcuteRedeem"));     // empty code: nothing happens
		Assert.Equal("RedeemScreen", mgr.GetCurrentScreenName());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackKey_ReachesOnlyTheTopView()
	{
		var mgr = Scene();
		mgr.DefPopupDialog("HelpDialog");           // its btn_AndroidBack closes it
		Engine.Run(1);
		// Escape is the back key.
		Input.SetKeyDown(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(0, mgr.GetDialogCount());
		// RedeemScreen's Back (to SettingScreen) did not run
		Assert.Equal("RedeemScreen", mgr.GetCurrentScreenName());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SetDisable_BlocksTouchUntilSetEnableOrForItsTime()
	{
		var mgr = Scene();
		mgr.SetDisable(0.5f);
		// Blocked for the 0.5 s given.
		Assert.False(Click("btn_ExcuteRedeem"));
		Engine.Run(0.5f);
		Assert.True(Click("btn_ExcuteRedeem"));

		// With no time given, touch stays blocked until SetEnable. The 2 s run below does not end
		// it.
		mgr.SetDisable();
		Engine.Run(2);
		Assert.False(Click("btn_ExcuteRedeem"));
		mgr.SetEnable();
		Assert.True(Click("btn_ExcuteRedeem"));
	}

	[Fact]
	public void LoadingHud_OpensAndCloses_StopButtonWaitsForCancelTime()
	{
		Scene();
		AY_ViewManager.SetLoadingHud(true, 1f);
		// One frame so the hud is built and can be found by name.
		Engine.Step();
		var hud = GameObject.Find("LoadingHud");
		Assert.True(Click("btn_StopLoading"));
		Assert.True(hud.activeSelf);                // before cancel_time: stays
		Engine.Run(1.1f);
		// After cancel_time has passed, the stop button closes the hud and sets
		// manual_cancel_loading.
		Click("btn_StopLoading");
		Assert.False(hud.activeSelf);
		Assert.True(AY_ViewManager.manual_cancel_loading);

		// Opening and closing take effect at once, with no frame in between.
		AY_ViewManager.SetLoadingHud(true);
		Assert.True(hud.activeSelf);
		AY_ViewManager.SetLoadingHud(false);
		Assert.False(hud.activeSelf);
	}

	[Fact]
	public void DialogFadeIn_ReachesFullAlphaAfterItsDuration()
	{
		var mgr = Scene();
		mgr.DefPopupDialog("StackDialog");          // FadeIn over DialogOpenDur
		Engine.Step();
		var group = mgr.GetDialog("StackDialog").GetComponent<CanvasGroup>();
		Engine.Run(mgr.DialogOpenDur / 2);
		// Halfway through, the alpha is strictly between 0 and 1.
		Assert.InRange(group.alpha, 0.01f, 0.99f);
		// 0.1 s beyond the duration so the last frame lands after the fade ends.
		Engine.Run(mgr.DialogOpenDur / 2 + 0.1f);
		Assert.Equal(1f, group.alpha);
		Assert.True(Click("btn_CloseDialog"));      // the manager takes touch again

		// with no CanvasGroup each graphic fades back to its own alpha
		var bar = new GameObject("bar");
		Image[] images = { new GameObject("a", typeof(Image)).GetComponent<Image>(), new GameObject("b", typeof(Image)).GetComponent<Image>() };
		images[1].color = new Color(1, 1, 1, 0.5f);
		foreach (Image image in images) image.transform.SetParent(bar.transform);
		// Fading from 0, each image returns to its own alpha: 1 and 0.5.
		AY_Tween.UGUIFadeFrom(bar, AY_Tween.Hash("alpha", 0f, "time", 0.2f));
		Engine.Run(0.3f);
		Assert.Equal(new[] { 1f, 0.5f }, System.Array.ConvertAll(images, i => i.color.a));
	}

	// the stars of a won level go back to the pool when their time is up, though one of them is gone
	[Fact]
	public void StarEffect_StarsReturnToThePool_EvenWithOneGone()
	{
		GameRun.StartInProcess();
		StarEffectHud hud = StarEffectHud.Instance;
		hud.DoEffect(Vector3.zero);
		// One star is destroyed while the effect is still running.
		Object.Destroy(hud.EffectRect.GetComponentsInChildren<U_StarEffectPrefab>()[0].gameObject);
		Engine.Run(3);
		Assert.Empty(hud.EffectRect.GetComponentsInChildren<U_StarEffectPrefab>());
		// Every star but the destroyed one is back in the pool, inactive ones included.
		Assert.Equal(hud.count - 1, hud.Pool.GetComponentsInChildren<U_StarEffectPrefab>(true).Length);
	}
}
