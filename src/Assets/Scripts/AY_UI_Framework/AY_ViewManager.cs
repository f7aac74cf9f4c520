/*
 * Builds and runs a layered Unity UI in which screens replace one another, dialogs form a stack
 * and HUDs form a list. Init records this manager as the static default and stores six named
 * effect presets. It then creates the cache, screen, dialog, HUD and loading layers under
 * viewRoot, pre-instantiates the views listed for caching and opens the default screen. Each view
 * is taken from cacheViews by a "Type-name" key or loaded from Resources through a type-specific
 * path. Animated opens wait for the view's OnLoadUpdated event, then run an AY_Effect whose
 * completion callback finishes the lifecycle calls. Every close goes through CloseView, which
 * destroys the view or parks it in the cache.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    public class AY_ViewManager : AY_View
    {
        /// <summary>
        /// Screen name that Init passes to GotoScreen with no effect, after the layers and caches
        /// are set up.
        /// </summary>
        public string defaultViewName;

        /// <summary>
        /// When true, CloseView destroys a closed view unless its name is in explicitCacheScreens
        /// or explicitCacheDialogs. When false, every closed view is parked in the cache layer and
        /// reused the next time the same type and name is requested.
        /// </summary>
        public bool immediatelyDestroy = true;

        /// <summary>
        /// Reusable instances keyed by the ViewType name, a hyphen and the view name, for example
        /// "Screen-Home" or "Dialog-Shop". PreloadCacheViews builds the same key by hand, so its
        /// prefixes must match ViewType.ToString().
        /// </summary>
        private Dictionary<string, AY_View> cacheViews = new Dictionary<string, AY_View>();

        /// <summary>
        /// Comma-separated screen names, read once by PreloadCacheViews. Empty pieces are dropped
        /// but spaces are kept, so "Home, Shop" yields " Shop" with a leading space.
        /// </summary>
        public string explicitCacheScreens = null;
        /// <summary>
        /// Parsed form of explicitCacheScreens that IsExplicitCache searches. It stays null until
        /// PreloadCacheViews runs with a non-null string.
        /// </summary>
        List<string> explicitCacheScreenList = null;
        /// <summary>
        /// Comma-separated dialog names, parsed the same way as explicitCacheScreens.
        /// </summary>
        public string explicitCacheDialogs = null;
        List<string> explicitCacheDialogList = null;

        // 重定义Screen程序化资源路径
        private string screenFormat = "Prefabs/Screens/{0}";
        // 重定义Dialog程序化资源路径
        private string dlgFormat = "Prefabs/Dialogs/{0}";
        // 重定义Hud程序化资源路径
        private string hudFormat = "Prefabs/Huds/{0}";
        // 重定义Loading程序化资源路径
        private string loadingFormat = "Prefabs/Loadings/{0}";

        /// <summary>
        /// 场景切换的特效设定
        /// beta version
        /// </summary>
        public AY_EffectType ScreenForwardType = AY_EffectType.SlideToLeft;
        /// <summary>
        /// These screen effect fields are read only in InitPredefineEffect, so editing them after
        /// Init leaves the stored screenForward and screenBack presets unchanged.
        /// </summary>
        public AY_Tween.EaseType ScreenForwardCur = AY_Tween.EaseType.easeInSine;
        public float ScreenForwardDur = 0.5f;
        public AY_EffectType ScreenBackType = AY_EffectType.SlideToRight;
        public AY_Tween.EaseType ScreenBackCur = AY_Tween.EaseType.easeInSine;
        public float ScreenBackDur = 0.5f;

        /// <summary>
        /// 弹出对话框的特效设定
        /// beta version
        /// </summary>
        public AY_EffectType DialogOpenType = AY_EffectType.FadeIn;
        public AY_Tween.EaseType DialogOpenCur = AY_Tween.EaseType.easeInSine;
        public float DialogOpenDur = 0.4f;
        public AY_EffectType DialogCloseType = AY_EffectType.FadeOut;
        public AY_Tween.EaseType DialogCloseCur = AY_Tween.EaseType.easeInSine;
        public float DialogCloseDur = 0.4f;

        /// <summary>
        /// 弹出小框架的特效设定
        /// beta version
        /// </summary>
        public AY_EffectType HudOpenType = AY_EffectType.FadeIn;
        public AY_Tween.EaseType HudOpenCur = AY_Tween.EaseType.easeInSine;
        public float HudOpenDur = 0.4f;
        public AY_EffectType HudCloseType = AY_EffectType.FadeOut;
        public AY_Tween.EaseType HudCloseCur = AY_Tween.EaseType.easeInSine;
        public float HudCloseDur = 0.4f;

        /// <summary>
        /// Named effect hashes, consulted whenever caller arguments carry a "name" key. A known
        /// name replaces the caller's whole hash. An unknown name leaves the caller's hash as it
        /// is, and since that hash has no "effect" key, the view then opens or closes without
        /// animation.
        /// </summary>
        private Dictionary<string, Hashtable> predefineEffectArgs = new Dictionary<string, Hashtable>();

        // beta version
        private void InitPredefineEffect()
        {
            // screen
            SetPredefineEffect("screenForward", AY_Tween.Hash("effect", ScreenForwardType, "easetype", ScreenForwardCur, "time", ScreenForwardDur));
            SetPredefineEffect("screenBack", AY_Tween.Hash("effect", ScreenBackType, "easetype", ScreenBackCur, "time", ScreenBackDur));
            // dialog
            SetPredefineEffect("dialogOpen", AY_Tween.Hash("effect", DialogOpenType, "easetype", DialogOpenCur, "time", DialogOpenDur));
            SetPredefineEffect("dialogClose", AY_Tween.Hash("effect", DialogCloseType, "easetype", DialogCloseCur, "time", DialogCloseDur));
            // hud
            SetPredefineEffect("hudOpen", AY_Tween.Hash("effect", HudOpenType, "easetype", HudOpenCur, "time", HudOpenDur));
            SetPredefineEffect("hudClose", AY_Tween.Hash("effect", HudCloseType, "easetype", HudCloseCur, "time", HudCloseDur));
        }

        // beta version
        private void SetPredefineEffect(string name, Hashtable effectArgs)
        {
            // Overwrites any preset already stored under the same name, so calling
            // InitPredefineEffect again refreshes all six presets from the current field values.
            predefineEffectArgs[name] = effectArgs;
        }

        #region 执行progam

        /// <summary>
        /// Captures AY_EventDispatcher.Instance when the component is created; every method in the
        /// event region forwards to this reference.
        /// </summary>
        private RalbeVex.Public.AY_EventDispatcher dispatcher = RalbeVex.Public.AY_EventDispatcher.Instance;

        /// <summary>
        /// 初始化frame
        /// </summary>
        public void Init()
        {
            // Order matters. The static default is set first so that static callers such as
            // SetLoadingHud can reach this manager. The layers must exist before PreloadCacheViews
            // parents views into cacheLayer, and both steps must finish before the default screen
            // is added to screenLayer.
            SetDefaultInstance(this);
            InitPredefineEffect();
            InitLayer();
            PreloadCacheViews();
            // The default screen is opened with AY_EffectType.None, so it is loaded, entered and
            // made current synchronously inside Init.
            if (defaultViewName != string.Empty)
            {
                GotoScreen(defaultViewName);
            }
        }

        private static void SetDefaultInstance(AY_ViewManager mgr)
        {
            defaultInstance = mgr;
        }

        /// <summary>
        /// Holds the manager whose Init ran most recently. The static loading-HUD methods use it to
        /// find loadingLayer and the loadingHud name.
        /// </summary>
        public static AY_ViewManager defaultInstance = null;

        #region 层

        /// <summary>
        /// Parent for all layers created by addLayer; it must be assigned before Init because
        /// addLayer reparents each layer under its transform.
        /// </summary>
        [SerializeField]
        private GameObject viewRoot;

        private GameObject cacheLayer;
        private GameObject screenLayer;
        private GameObject dialogLayer;
        private GameObject hudLayer;
        private GameObject loadingLayer;

        /// <summary>
        /// 初始化层级
        /// </summary>
        private void InitLayer()
        {
            // The cache layer is deactivated, so any view parked under it stays hidden and
            // inactive in the hierarchy whatever its own active flag.
            cacheLayer = addLayer("CacheLayer");
            cacheLayer.SetActive(false);

            // Layers are added in this order, and Unity UI draws later siblings over earlier ones.
            // Loading therefore covers HUDs, HUDs cover dialogs and dialogs cover screens.
            screenLayer = addLayer("ScreenLayer");
            dialogLayer = addLayer("DialogLayer");
            hudLayer = addLayer("HudLayer");
            loadingLayer = addLayer("LoadingLayer");
        }

        /// <summary>
        /// 根据名称添加层级
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private GameObject addLayer(string name)
        {
            GameObject layer = new GameObject(name);
            // A RectTransform replaces the plain Transform so that the "as RectTransform" cast
            // passed to TransformFullParent is not null.
            layer.AddComponent<RectTransform>();
            layer.transform.SetParent(viewRoot.transform);
            AY_ViewUtil.TransformFullParent(layer.transform as RectTransform);
            return layer;
        }

        #region 场景界面

        /// <summary>
        /// Screen that is currently shown. During an animated switch it stays the outgoing screen
        /// until the coroutine swaps in _nextScreenView.
        /// </summary>
        private AY_ScreenView _currentScreenView;
        /// <summary>
        /// Incoming screen while an animated switch is pending; only the effect path of GotoScreen
        /// sets it.
        /// </summary>
        private AY_ScreenView _nextScreenView;

        // 场景截面默认参数
        Hashtable nextScreenViewEffectArgs = null;


        /// <summary>
        /// 跳转到“场景界面”
        /// </summary>
        /// <param name="viewName">场景预设名称</param>
        /// <param name="effectType">转换类型</param>
        /// <param name="args">参数</param>
        public void GotoScreen(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            // Wraps the enum in a one-key hash. AY_EffectType.None turns into the string "None"
            // through ToString, which selects the immediate switch in the hashtable overload.
            GotoScreen(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        private void OnScreenEffectComplete(object args)
        {
            // The effect callback defers the handover to a coroutine, so the old screen is torn
            // down on later frames rather than inside the effect's own completion call.
            StartCoroutine(OnScreenEffectCompleteEnumerator(args));
        }

        IEnumerator OnScreenEffectCompleteEnumerator(object args)
        {
            // Each yield of a plain value waits one frame, spacing out OnExitEnd, CloseView and
            // the handover. With a current screen, the new screen gets OnEnterEnd three frames
            // after the effect ends; without one, after a single frame.
            yield return 1;
            if (_currentScreenView)
            {
                _currentScreenView.OnExitEnd();
                yield return 1;
                CloseView(_currentScreenView);
                yield return 1;
            }
            // Pairs with the SetDisable in OnNextScreenViewLoadUpdated and runs only after any old
            // screen has been closed.
            SetEnable();
            _currentScreenView = _nextScreenView;
            _currentScreenView.OnEnterEnd();
            // Only the show mode is handled here; the hide mode was already applied when the
            // transition began.
            if (_currentScreenView.GetAdBannerMode() == ADBannerMode.show)
            {
                AY_RalbeVex.ShowADBanner("default");
            }
            yield return 1;
        }

        void OnNextScreenViewLoadUpdated()
        {
            // Unsubscribes first so the handler runs once per switch, even if the view raises
            // OnLoadUpdated again.
            _nextScreenView.OnLoadUpdated -= OnNextScreenViewLoadUpdated;
            SetDisable();
            if (_currentScreenView)
            {
                _currentScreenView.OnExitBegin();
            }
            // GotoScreen added the view at alpha 0; it is made visible now so that the transition
            // animates a view that has finished loading.
            _nextScreenView.alpha = 1;
            _nextScreenView.OnEnterBegin();
            if (_nextScreenView.GetAdBannerMode() == ADBannerMode.hide)
            {
                AY_RalbeVex.HideADBanner();
            }

            // Passes null as the outgoing object when no screen is current, as on a first animated
            // switch. Control continues in OnScreenEffectComplete.
            AY_Effect.Transition(_currentScreenView ? _currentScreenView.gameObject : null,
                                 _nextScreenView.gameObject,
                                 nextScreenViewEffectArgs,
                                 OnScreenEffectComplete);
        }

        // beta version
        public void GotoScreen(string viewName, Hashtable effectArgs, object args = null)
        {
            // For example, GotoScreenForward passes {name: screenForward}. That hash is replaced
            // by the preset built in Init, which holds SlideToLeft, easeInSine and 0.5 seconds
            // with the default field values.
            if (effectArgs.ContainsKey("name"))
            {
                string effectName = (string)effectArgs["name"];
                if (predefineEffectArgs.ContainsKey(effectName))
                {
                    effectArgs = predefineEffectArgs[effectName];
                }
            }
            // Kept in a field because the transition starts only later, in
            // OnNextScreenViewLoadUpdated.
            nextScreenViewEffectArgs = effectArgs;

            // 无特效
            if (!effectArgs.ContainsKey("effect") || effectArgs["effect"].ToString() == "None")
            {
                // Immediate path: the old screen is closed before the new one is added, and
                // OnLoad, OnEnterBegin and OnEnterEnd all run synchronously in this call.
                if (_currentScreenView)
                {
                    CloseView(_currentScreenView);
                }
                // Added at the default alpha of 1, so the new screen is visible at once.
                _currentScreenView = AddView(screenLayer, global::SYVORIX.UIFrame.ViewType.Screen, viewName) as AY_ScreenView;
                RalbeVex.Public.AY_GTA.TrackeventScreenEnter(viewName);
                _currentScreenView.OnLoad(args);
                _currentScreenView.OnEnterBegin();
                _currentScreenView.OnEnterEnd();

                // Hide and show are checked separately, so a mode that is neither leaves the
                // banner as it was.
                if (_currentScreenView.GetAdBannerMode() == ADBannerMode.hide)
                {
                    AY_RalbeVex.HideADBanner();
                }

                if (_currentScreenView.GetAdBannerMode() == ADBannerMode.show)
                {
                    AY_RalbeVex.ShowADBanner("default");
                }
            }
            // 有特效
            else
            {
                // Added at alpha 0, so it stays invisible until OnNextScreenViewLoadUpdated runs.
                // The handler is attached after OnLoad returns, so it only sees an OnLoadUpdated
                // raised after that point.
                _nextScreenView = AddView(screenLayer, global::SYVORIX.UIFrame.ViewType.Screen, viewName, 0) as AY_ScreenView;
                _nextScreenView.OnLoad(args);           
                _nextScreenView.OnLoadUpdated += OnNextScreenViewLoadUpdated;
            }
        }

        /// <summary>
        /// 得到当前场景名称
        /// <returns>名称</returns>
        /// </summary>
        public string GetCurrentScreenName()
        {
            // Uses Unity's object truth test, so a destroyed screen also yields null.
            return !_currentScreenView ? null : _currentScreenView.viewName;
        }


        public AY_ScreenView GetCurrentScreen()
        {
            return _currentScreenView;
        }

        /// <summary>
        /// 前进到指定的场景界面
        /// </summary>
        /// <param name="Screen">场景界面名称</param>
        public void GotoScreenForward(string Screen, object args = null)
        {
            // Presets are resolved by name inside GotoScreen, so these helpers use whatever
            // screenForward and screenBack held when Init ran.
            GotoScreen(Screen, AY_Tween.Hash("name", "screenForward"), args);
        }

        /// <summary>
        /// 返回到指定的场景界面
        /// </summary>
        /// <param name="Screen">场景界面名称</param>
        public void GotoScreenBack(string Screen, object args = null)
        {
            GotoScreen(Screen, AY_Tween.Hash("name", "screenBack"), args);
        }
        #endregion

        #region 对话框界面

        /// <summary>
        /// One stack entry per open dialog. The overlay field is non-null only on the top entry:
        /// AddOverlay moves the single overlay up to each new dialog, and OnDlgCloseComplete hands
        /// it back down.
        /// </summary>
        [Serializable]
        public class PopupGroup
        {
            public string key;
            public Overlay overlay;
            public AY_DialogView view;
            public Hashtable effectArgs;

            public PopupGroup(string viewName, Overlay overlay, AY_DialogView dlg, Hashtable effectArgs = null)
            {
                this.key = viewName;
                this.overlay = overlay;
                this.view = dlg;
                this.effectArgs = effectArgs;
            }
        }

        /// <summary>
        /// Dialog stack in open order: the last element is the top dialog and index 0 is the first
        /// one opened.
        /// </summary>
        private List<PopupGroup> dlgList = new List<PopupGroup>();

        /// <summary>
        /// 获取对话框的索引
        /// <para>如果没有找到，则返回-1，否则返回对话框的索引</para>
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private int GetDialogIndex(string name)
        {
            // Linear search that returns the first match, so when two open dialogs share a name,
            // name-based calls find the lower one.
            int dlgNums = dlgList.Count;
            int index = -1;
            for (int i = 0; i < dlgNums; i++)
            {
                if (dlgList[i].key == name)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 添加遮罩层
        /// </summary>
        private Overlay AddOverlay()
        {
            Overlay overlay;

            // While dialogs are open, the existing overlay is taken from the top entry and moved
            // to the end of dialogLayer's children, so the next dialog lands directly above it.
            // For example, children dlg1, overlay, dlg2 become dlg1, dlg2, overlay, and then dlg3
            // is added after them.
            if (dlgList.Count > 0)
            {
                overlay = dlgList[dlgList.Count - 1].overlay;
                dlgList[dlgList.Count - 1].overlay = null;
                overlay.gameObject.transform.SetAsLastSibling();
            }
            else
            {
                // Created only for the first dialog; later dialogs reuse this one object until the
                // last dialog closes.
                GameObject overlayGo = new GameObject("overlay");
                overlayGo.transform.SetParent(dialogLayer.transform);
                overlayGo.AddComponent<RectTransform>();
                AY_ViewUtil.TransformFullParent(overlayGo.transform as RectTransform);
                overlay = overlayGo.AddComponent<Overlay>();
            }

            return overlay;
        }

        public void SetCurrentOverlay(bool enable)
        {
            // Toggles the overlay held by the top entry; with no dialogs open it does nothing.
            if (dlgList.Count > 0)
                dlgList[dlgList.Count - 1].overlay.gameObject.SetActive(enable);
        }

        /// <summary>
        /// 弹出指定的对话框
        /// </summary>
        /// <param name="viewName">对话框名称</param>
        public void PopupDialog(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            // Uses the same enum wrapping as the screen overload, so None gives an immediate
            // popup.
            PopupDialog(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        private void OnDlgOpenComplete(object args)
        {
            // Releases the SetDisable issued in OnDlgViewLoadUpdated and acts on the top entry,
            // which is the dialog whose open animation just ended.
            SetEnable();

            dlgList[dlgList.Count - 1].view.OnEnterEnd();
            if (dlgList[dlgList.Count - 1].view.GetAdBannerMode() == ADBannerMode.show)
            {
                AY_RalbeVex.ShowADBanner("default");
            }
        }

        private void OnDlgViewLoadUpdated()
        {
            // Takes the top entry, which PopupDialog pushed just before attaching this handler,
            // and animates it with that entry's stored effect hash.
            PopupGroup pg = dlgList[dlgList.Count - 1];
            pg.view.OnLoadUpdated -= OnDlgViewLoadUpdated;

            SetDisable();
            // Raises visibility from the 0 that AddView set, before the open animation starts.
            pg.view.alpha = 1;

            pg.view.OnEnterBegin();

            if (pg.view.GetAdBannerMode() == ADBannerMode.hide)
            {
                AY_RalbeVex.HideADBanner();
            }

            AY_Effect.Animate(pg.view.gameObject, pg.effectArgs, OnDlgOpenComplete);
        }

        public void PopupDialog(string viewName, Hashtable effectArgs, object args = null)
        {
            if (effectArgs.ContainsKey("name"))
            {
                string effectName = (string)effectArgs["name"];
                if (predefineEffectArgs.ContainsKey(effectName))
                {
                    effectArgs = predefineEffectArgs[effectName];
                }
            }

            // The overlay is claimed before the dialog is added, so the dialog becomes the later
            // sibling and renders above it.
            Overlay overlay = AddOverlay();
            AY_DialogView dlg;

            // Loaded at alpha 0 in both branches: the immediate branch sets alpha to 1 below,
            // while the effect branch waits for OnLoadUpdated.
            dlg = AddView(dialogLayer, global::SYVORIX.UIFrame.ViewType.Dialog, viewName, 0) as AY_DialogView;
            dlg.OnLoad(args);
            // Pushed before the effect handler is attached, so OnDlgViewLoadUpdated finds this
            // entry on top.
            dlgList.Add(new PopupGroup(viewName, overlay, dlg, effectArgs));

            // A current screen must exist before any dialog pops up. The screen stays
            // non-interactable until the last dialog closes in OnDlgCloseComplete.
            _currentScreenView.interactable = false;
            // dialog animate
            if (effectArgs.ContainsKey("effect") && effectArgs["effect"].ToString() != "None")
            {
                dlg.OnLoadUpdated += OnDlgViewLoadUpdated;
            }
            else
            {
                dlg.alpha = 1;
                dlg.OnEnterBegin();
                dlg.OnEnterEnd();

                if (dlg.GetAdBannerMode() == ADBannerMode.hide)
                {
                    AY_RalbeVex.HideADBanner();
                }

                if (dlg.GetAdBannerMode() == ADBannerMode.show)
                {
                    AY_RalbeVex.ShowADBanner("default");
                }
            }
        }

        /// <summary>
        /// 得到当前对话框的名称
        /// </summary>
        /// <returns>对话框的名称</returns>
        public string GetCurrentDialogName()
        {
            // Name of the top dialog, or null when the stack is empty.
            return dlgList.Count > 0 ? dlgList[dlgList.Count - 1].key : null;
        }

        public AY_DialogView GetDialog(string viewName)
        {
            return GetDialog(GetDialogIndex(viewName));
        }

        public AY_DialogView GetDialog(int index)
        {
            // Out-of-range indexes, including the -1 from a failed name lookup, return null
            // instead of throwing.
            if (index < 0 || index > dlgList.Count - 1)
                return null;

            return dlgList[index].view;
        }

        /// <summary>
        /// 关闭所有对话框
        /// </summary>
        public void CloseAllDialog()
        {
            int nums = dlgList.Count;
            // Walks from the top down, closing each dialog synchronously with no effect. Removals
            // therefore never shift an index still to be visited, and at the end the overlay is
            // closed and the screen is interactive again.
            for (int i = nums - 1; i >= 0; i--)
            {
                CloseDialog(i, AY_EffectType.None);
            }
        }

        /// <summary>
        /// 关闭当前的对话框
        /// </summary>
        public void CloseCurrentDialog(AY_EffectType effectType = AY_EffectType.None)
        {
            if (dlgList.Count < 1)
                return;

            // Resolves the dialog by name, so if a lower dialog shares the top's name, the lower
            // one is the one closed.
            CloseDialog(dlgList[dlgList.Count - 1].key, effectType);
        }

        public void CloseCurrentDialog(Hashtable effectArgs)
        {
            if (dlgList.Count < 1)
                return;

            CloseDialog(dlgList[dlgList.Count - 1].key, effectArgs);
        }

        /// <summary>
        /// 关闭指定的对话框
        /// </summary>
        /// <param name="viewName">对话框名称</param>
        public void CloseDialog(string viewName, AY_EffectType effectType = AY_EffectType.None)
        {
            // A name that is not in the stack gives -1, which the index overload ignores.
            CloseDialog(GetDialogIndex(viewName), effectType);
        }

        public void CloseDialog(string viewName, Hashtable effectArgs)
        {
            CloseDialog(GetDialogIndex(viewName), effectArgs);
        }

        public void CloseDialog(AY_DialogView view, AY_EffectType effectType = AY_EffectType.None)
        {
            CloseDialog(GetDialogIndex(view.viewName), effectType);
        }

        public void CloseDialog(AY_DialogView view, Hashtable effectArgs)
        {
            CloseDialog(GetDialogIndex(view.viewName), effectArgs);
        }

        /// <summary>
        /// Index of the dialog being closed. CloseDialog writes it and OnDlgCloseComplete reads it
        /// when the close finishes.
        /// </summary>
        private int closingIndex = 0;

        private void OnDlgCloseComplete(object args)
        {
            // Picks the view that will be on top once one dialog leaves: the dialog below the top
            // when two or more are open, otherwise the screen. Its show mode is applied here; its
            // hide mode was applied in CloseDialog.
            AY_View targetView = _currentScreenView;

            if (dlgList.Count > 1)
            {
                targetView = dlgList[dlgList.Count - 2].view;
            }

            if (targetView.GetAdBannerMode() == ADBannerMode.show)
            {
                AY_RalbeVex.ShowADBanner("default");
            }

            // Reads closingIndex because the animated path passes only effect data to this
            // callback.
            PopupGroup pg = dlgList[closingIndex];

            // CloseView runs OnUnload and destroys or caches the view before OnExitEnd is called
            // on it.
            CloseView(pg.view);
            SetEnable();
            pg.view.OnExitEnd();

            // 覆盖层
            if (closingIndex == dlgList.Count - 1)
            {
                // Reached only when the top dialog is closing. With one dialog left, the shared
                // overlay is closed and the screen becomes interactive again; otherwise the
                // overlay passes down one entry. Closing a lower dialog skips all of this and
                // leaves the overlay under the top one.
                if (dlgList.Count == 1)
                {
                    pg.overlay.Close();
                    _currentScreenView.interactable = true;
                }
                else
                {
                    Transform overlayTf = pg.overlay.transform;
                    // Example of closing the top of three dialogs: from children dlg1, dlg2,
                    // overlay, dlg3, a count of 3 gives sibling index 1, so the overlay sits
                    // directly under dlg2, the new top. This holds whether dlg3 is still a child
                    // or has moved to the cache layer.
                    overlayTf.SetSiblingIndex(dlgList.Count - 2);
                    dlgList[closingIndex - 1].overlay = pg.overlay;
                    pg.overlay = null;
                }
            }
            // Removed last, after the index arithmetic above has used the count from before the
            // removal.
            dlgList.Remove(pg);
        }

        /// <summary>
        /// 关闭指定的对话框
        /// </summary>
        /// <param name="index">对话框的索引</param>
        public void CloseDialog(int index, Hashtable effectArgs)
        {
            // An invalid index returns without touching any state, so closing an unknown name is a
            // no-op.
            if (index < 0 || index > dlgList.Count - 1)
            {
                return;
            }

            // Stored before any effect starts, so the completion callback can find the entry.
            closingIndex = index;
            PopupGroup pg = dlgList[index];

            if (effectArgs.ContainsKey("name"))
            {
                string effectName = (string)effectArgs["name"];
                if (predefineEffectArgs.ContainsKey(effectName))
                {
                    effectArgs = predefineEffectArgs[effectName];
                }
            }

            AY_View targetView = _currentScreenView;

            if (dlgList.Count > 1)
            {
                targetView = dlgList[dlgList.Count - 2].view;
            }

            // The hide mode of the view being uncovered is applied at the start of the close,
            // before any animation runs.
            if (targetView.GetAdBannerMode() == ADBannerMode.hide)
            {
                AY_RalbeVex.HideADBanner();
            }

            // Animated close: SetDisable(0f) and OnExitBegin run now, and OnDlgCloseComplete later
            // releases input with SetEnable. Without an effect, the completion runs immediately
            // inside this call.
            if (effectArgs.Contains("effect") && effectArgs["effect"].ToString() != "None")
            {
                // 禁用触碰
                SetDisable(0f);
                pg.view.OnExitBegin();

                // 动画
                AY_Effect.Animate(pg.view.gameObject, effectArgs, OnDlgCloseComplete);
            }
            else
            {
                // Null is enough here because OnDlgCloseComplete ignores its argument and uses
                // closingIndex.
                OnDlgCloseComplete(null);
            }
        }

        public void CloseDialog(int index, AY_EffectType effectType = AY_EffectType.None)
        {
            if (index < 0 || index > dlgList.Count - 1)
            {
                return;
            }

            CloseDialog(index, AY_Tween.Hash("effect", effectType));
        }

        /// <summary>
        /// 得到弹出的对话框个数
        /// </summary>
        /// <returns>个数</returns>
        public int GetDialogCount()
        {
            return dlgList.Count;
        }

        /// <summary>
        /// Opens with the dialogOpen preset, which is FadeIn for 0.4 seconds with the default field
        /// values.
        /// </summary>
        public void DefPopupDialog(string Dialog, object args = null)
        {
            PopupDialog(Dialog, AY_Tween.Hash("name", "dialogOpen"), args);
        }

        /// <summary>
        /// Closes the top dialog with the dialogClose preset.
        /// </summary>
        public void DefCloseDialog()
        {
            CloseCurrentDialog(AY_Tween.Hash("name", "dialogClose"));
        }
        #endregion

        #region HUD界面
        /// <summary>
        /// HUDs in the order added. The last element counts as current, and removals by name hit
        /// the first match.
        /// </summary>
        private List<AY_HudView> hudViewList = new List<AY_HudView>();

        /// <summary>
        /// 添加HUD界面
        /// </summary>
        /// <param name="viewName"></param>
        public void AddHud(string viewName, AY_EffectType effectType = AY_EffectType.None, object args = null)
        {
            AddHud(viewName, AY_Tween.Hash("effect", effectType), args);
        }

        public void AddHud(string viewName, Hashtable effectArgs, object args = null)
        {
            if (effectArgs.ContainsKey("name"))
            {
                string effectName = (string)effectArgs["name"];
                if (predefineEffectArgs.ContainsKey(effectName))
                {
                    effectArgs = predefineEffectArgs[effectName];
                }
            }

            // Always added at alpha 0; both branches below then make it visible.
            AY_HudView hudView = AddView(hudLayer, global::SYVORIX.UIFrame.ViewType.Hud, viewName, 0) as AY_HudView;
            hudView.OnLoad(args);
            hudViewList.Add(hudView);
            if (effectArgs.ContainsKey("effect") && effectArgs["effect"].ToString() != "None")
            {
                // In the animated branch, OnEnterBegin runs before alpha is raised. The lambda
                // captures this hudView, so the completion ends the right HUD even if other HUDs
                // are added meanwhile.
                hudView.OnEnterBegin();
                hudView.alpha = 1;
                // animate
                AY_Effect.Animate(hudView.gameObject, effectArgs, param => OnHudOpenComplete(hudView));
            }
            else
            {
                hudView.alpha = 1;
                hudView.OnEnterBegin();
                hudView.OnEnterEnd();
            }
        }

        /// <summary>
        /// Receives the HUD from the lambda in AddHud, not the effect's own callback argument.
        /// </summary>
        private void OnHudOpenComplete(object args)
        {
            (args as AY_HudView).OnEnterEnd();
        }

        public string GetCurrentHudName()
        {
            return hudViewList.Count > 0 ? hudViewList[hudViewList.Count - 1].viewName : null;
        }

        public void RemoveAllHud()
        {
            // Walks backwards with no effect, so each removal completes synchronously and the
            // remaining indexes stay valid.
            int nums = hudViewList.Count;
            for (int i = nums - 1; i >= 0; i--)
            {
                RemoveHud(i, AY_EffectType.None);
            }
        }

        public void RemoveLastHud(AY_EffectType effectType = AY_EffectType.None)
        {
            if (hudViewList.Count > 0)
                RemoveHud(hudViewList.Count - 1, effectType);
        }


        public void RemoveLastHud(Hashtable effectArgs)
        {
            if (hudViewList.Count > 0)
                RemoveHud(hudViewList.Count - 1, effectArgs);
        }

        public void RemoveHud(string viewName, AY_EffectType effectType = AY_EffectType.None)
        {
            RemoveHud(GetHudIndex(viewName), effectType);
        }

        public void RemoveHud(string viewName, Hashtable effectArgs)
        {
            RemoveHud(GetHudIndex(viewName), effectArgs);
        }

        public void RemoveHud(AY_HudView view, AY_EffectType effectType = AY_EffectType.None)
        {
            RemoveHud(GetHudIndex(view.viewName), effectType);
        }

        public void RemoveHud(AY_HudView view, Hashtable effectArgs)
        {
            RemoveHud(GetHudIndex(view.viewName), effectArgs);
        }

        /// <summary>
        /// Index shared by RemoveHud and OnHudCloseComplete, in the same way closingIndex is shared
        /// for dialogs.
        /// </summary>
        private int hudClosingIndex = 0;

        public void RemoveHud(int index, Hashtable effectArgs)
        {
            if (index < 0 || index > hudViewList.Count - 1)
            {
                return;
            }

            hudClosingIndex = index;
            AY_HudView hudView = hudViewList[index];

            if (effectArgs.ContainsKey("name"))
            {
                string effectName = (string)effectArgs["name"];
                if (predefineEffectArgs.ContainsKey(effectName))
                {
                    effectArgs = predefineEffectArgs[effectName];
                }
            }


            // 有特效
            if (effectArgs.Contains("effect") && effectArgs["effect"].ToString() != "None")
            {
                // 禁用触碰
                SetDisable(0f);
                hudView.OnExitBegin();

                // 动画
                AY_Effect.Animate(hudView.gameObject, effectArgs, OnHudCloseComplete);
            }
            // 无特效
            else
            {
                // Immediate removal reuses the completion handler, which reads hudClosingIndex
                // rather than its argument.
                OnHudCloseComplete(null);
            }
        }

        public void RemoveHud(int index, AY_EffectType effectType = AY_EffectType.None)
        {
            if (index < 0 || index > hudViewList.Count - 1)
            {
                return;
            }

            RemoveHud(index, AY_Tween.Hash("effect", effectType));
        }

        private void OnHudCloseComplete(object args)
        {
            // Finds the HUD through the stored index and closes it through CloseView. It then
            // releases input and calls OnExitEnd before dropping the HUD from the list.
            AY_HudView hudView = hudViewList[hudClosingIndex];
            CloseView(hudView);
            SetEnable();
            hudView.OnExitEnd();

            hudViewList.Remove(hudView);
        }

        public AY_HudView GetHud(int index)
        {
            if (index < 0 || index > hudViewList.Count - 1)
                return null;

            return hudViewList[index];
        }

        public AY_HudView GetHud(string viewName)
        {
            return GetHud(GetHudIndex(viewName));
        }

        /// <summary>
        /// 如果不存在 则返回-1 否则返回Index
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public int GetHudIndex(string viewName)
        {
            int nums = hudViewList.Count;
            for (int i = 0; i < nums; ++i)
            {
                // Uses string equality and returns the first match. Callers such as GetHud and
                // RemoveHud treat the -1 for absence as out of range.
                if (viewName == hudViewList[i].viewName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 判断 HUD 是否存在
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns>布尔值 存在则返回true</returns>
        public bool IfHudExist(string viewName)
        {
            return GetHudIndex(viewName) == -1 ? false : true;
        }

        public int GetHudCount()
        {
            return hudViewList.Count;
        }

        public void DefAddHud(string Hud, object args = null)
        {
            // Uses the hudOpen preset for adding and hudClose for removing, FadeIn and FadeOut at
            // 0.4 seconds with the default field values.
            AddHud(Hud, AY_Tween.Hash("name", "hudOpen"), args);
        }

        public void DefRemoveHud(string Hud)
        {
            RemoveHud(Hud, AY_Tween.Hash("name", "hudClose"));
        }
        #endregion

        #region Loading HUD 界面

        /// <summary>
        /// 用于手动停止当前loading
        /// </summary>
        /// <remarks></remarks>
        [NonSerialized]
        private static bool _manual_cancel_loading;
        
        /// <summary>
        /// 用于手动停止当前loading
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool manual_cancel_loading
        {
            // Static flag that SetLoadingHud resets to false on each open.
            get { return _manual_cancel_loading; }
            set { _manual_cancel_loading = value; }
        }

        /// <summary>
        /// Prefab name for the loading view, resolved through the loading path format, so the
        /// default loads Prefabs/Loadings/LoadingHud.
        /// </summary>
        public string loadingHud = "LoadingHud";

        /// <summary>
        /// Set once the loading view exists. SetLoadingHud also rebuilds the view when
        /// loadingInstance has been destroyed.
        /// </summary>
        private static bool loadingHudInit = false;

        private static void InitLoadingHud()
        {
            loadingHudInit = true;
            
            // Requires Init to have run on defaultInstance so that loadingLayer exists. The view
            // is added at alpha 0 and deactivated until it is opened.
            loadingInstance = defaultInstance.AddView(defaultInstance.loadingLayer, global::SYVORIX.UIFrame.ViewType.Loading, defaultInstance.loadingHud, 0) as AY_HudView;
            loadingInstance.gameObject.SetActive(false);
        }

        [NonSerialized]
        private static AY_HudView loadingInstance;

        /// <summary>
        /// 打开关闭加载HUD
        /// </summary>
        /// <param name="cancelTime">当前HUD倒计时关闭 负数或零为一直开启 默认8</param>
        public static void SetLoadingHud(bool ifOpen, float cancelTime = 8, bool ifAllowAndroidBackDirectly = false)
        {
            // The reset happens before the lazy creation, so every open starts with the flag
            // cleared.
            if (ifOpen) manual_cancel_loading = false;
            // Unity's object test catches a destroyed instance as well as one never created, and
            // either case recreates the view.
            if (!loadingHudInit || !loadingInstance)
            {
                InitLoadingHud();
            }
            if (ifOpen)
            {
                OpenLoadingHud(cancelTime, ifAllowAndroidBackDirectly);
            }
            else
            {
                CloseLoadingHud();
            }
        }

        private static void OpenLoadingHud(float cancelTime, bool ifAllowAndroidBackDirectly)
        {
            // Enables and activates the view, passes cancel_time and allow_android_back_directly
            // to OnLoad, then makes it visible. The cancelTime value is passed through unchanged.
            loadingInstance.SetEnable();
            loadingInstance.gameObject.SetActive(true);
            Dictionary<string, object> loading_args =
                    new Dictionary<string, object> { { "cancel_time", cancelTime },
                                             { "allow_android_back_directly", ifAllowAndroidBackDirectly} };
            loadingInstance.OnLoad(loading_args);
            loadingInstance.alpha = 1;
        }

        private static void CloseLoadingHud()
        {
            // Closing only deactivates the view, so the next open reuses the same instance.
            loadingInstance.gameObject.SetActive(false);
        }
        #endregion
        #endregion
        #endregion

        #region 事件系统

        public void Dispatch(object eventType)
        {
            // Sends the event with null data.
            Dispatch(eventType, null);
        }

        public void Dispatch(object eventType, object data)
        {
            // Every subscription and dispatch call in this region goes straight to the dispatcher
            // reference captured in the dispatcher field.
            dispatcher.Dispatch(eventType, data);
        }

        public void AddListener(object eventType, RalbeVex.Public.AY_EventHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }

        public void AddListener(object eventType, RalbeVex.Public.AY_EmptyHandler handler)
        {
            dispatcher.AddListener(eventType, handler);
        }

        public void RemoveListener(object eventType, RalbeVex.Public.AY_EventHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }

        public void RemoveListener(object eventType, RalbeVex.Public.AY_EmptyHandler handler)
        {
            dispatcher.RemoveListener(eventType, handler);
        }

        public void RemoveListenerOfObject(object obj)
        {
            dispatcher.RemoveListenerOfObject(obj);
        }

        public bool HasListener(object eventType, RalbeVex.Public.AY_EventHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }

        public bool HasListener(object eventType, RalbeVex.Public.AY_EmptyHandler handler)
        {
            return dispatcher.HasListener(eventType, handler);
        }

        public void UpdateListener(bool toAdd, object eventType, RalbeVex.Public.AY_EventHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }

        public void UpdateListener(bool toAdd, object eventType, RalbeVex.Public.AY_EmptyHandler callback)
        {
            dispatcher.UpdateListener(toAdd, eventType, callback);
        }
        #endregion

        #region 资源管理

        /// <summary>
        /// Maps a view type to a Resources path; for example Dialog and "Shop" give
        /// "Prefabs/Dialogs/Shop". Any other type yields null.
        /// </summary>
        private string GetViewSource(ViewType viewType, string viewName)
        {
            if (viewType == global::SYVORIX.UIFrame.ViewType.Screen)
            {
                return string.Format(screenFormat, viewName);
            }
            else if (viewType == global::SYVORIX.UIFrame.ViewType.Dialog)
            {
                return string.Format(dlgFormat, viewName);
            }
            else if (viewType == global::SYVORIX.UIFrame.ViewType.Hud)
            {
                return string.Format(hudFormat, viewName);
            }
            else if (viewType == global::SYVORIX.UIFrame.ViewType.Loading)
            {
                return string.Format(loadingFormat, viewName);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region 视图管理
        /// <summary>
        /// Tests for screen, dialog and HUD in that order and returns the first type the view is an
        /// instance of. Anything else maps to ViewType.None, which IsExplicitCache reports as not
        /// cached.
        /// </summary>
        private ViewType GetViewType(AY_View view)
        {
            if (view is AY_ScreenView)
            {
                return ViewType.Screen;
            }
            else if (view is AY_DialogView)
            {
                return ViewType.Dialog;
            }
            else if (view is AY_HudView)
            {
                return ViewType.Hud;
            }
            else
            {
                return ViewType.None;
            }
        }

        private AY_View GenerateView(GameObject parent, ViewType viewType, string viewName)
        {
            AY_View view;
            string source = GetViewSource(viewType, viewName);
            // Resources.Load returns null when no asset exists at the path, which leads to the
            // exception below.
            GameObject prefab = Resources.Load(source) as GameObject;
            if (prefab)
            {
                GameObject viewGo = GameObject.Instantiate(prefab) as GameObject;
                // The prefab's root must carry an AY_View component to be set up here.
                view = viewGo.GetComponent<AY_View>();
                if (view != null)
                {
                    view.gameObject.transform.SetParent(parent.transform);
                    // Scale is reset because SetParent keeps world-space values by default, which
                    // would otherwise change the local scale under a scaled canvas.
                    view.rectTransform.localScale = Vector3.one;
                    view.SetViewName(viewName);
                    view.SetViewManager(this);
                    // OnInit runs once per new instance; views taken from the cache skip
                    // GenerateView and so skip OnInit.
                    view.OnInit();
                }
            }
            else
            {
                throw new Exception("[" + this.GetType() + "]无法找到所指定的prefab.");
            }

            return view;
        }

        private AY_View AddView(GameObject parent, ViewType viewType, string viewName, float alpha = 1)
        {
            // The cache is tried first. The entry stays in cacheViews after the lookup, so every
            // request for the same type and name returns that one instance.
            AY_View view = GetViewFromCache(viewType, viewName);
            if (view == null)
            {
                view = GenerateView(parent, viewType, viewName);
            }

            // Cached and new views are reparented alike, which pulls a cached view out of the
            // inactive cache layer.
            view.gameObject.transform.SetParent(parent.transform);
            view.alpha = alpha;
            // Strips Unity's seven-character clone suffix; for example "Home(Clone)", of length
            // 11, becomes "Home".
            if (view.gameObject.name.EndsWith("(Clone)"))
            {
                view.gameObject.name = view.gameObject.name.Substring(0, view.gameObject.name.Length - 7);
            }

            return view;
        }

        private void CloseView(AY_View view)
        {
            // OnUnload runs on every close; OnUninit runs only for views that are destroyed.
            view.OnUnload();
            ViewType viewType = GetViewType(view);
            if (immediatelyDestroy)
            {
                if (!IsExplicitCache(viewType, view.viewName))
                {
                    view.OnUninit();
                    GameObject.DestroyObject(view.gameObject);
                    // Frees assets that are no longer referenced; this runs on every close that
                    // destroys a view.
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    CacheView(viewType, view);
                }
            }
            else
            {
                CacheView(viewType, view);
            }
        }

        private void PreloadCacheViews()
        {
            // A null string skips parsing and leaves the matching list null.
            if (explicitCacheScreens != null)
            {
                string[] screens = explicitCacheScreens.Split(new char[] { ',' }
                    , StringSplitOptions.RemoveEmptyEntries);

                explicitCacheScreenList = new List<string>(screens);

                if (explicitCacheScreenList.Count > 0)
                {
                    for (int i = 0; i < explicitCacheScreenList.Count; i++)
                    {
                        // Key built by hand to match the ViewType.ToString() form used by
                        // GetViewFromCache and CacheView.
                        string key = "Screen-" + explicitCacheScreenList[i];
                        if (!cacheViews.ContainsKey(key))
                        {
                            // Instantiated into the inactive cache layer at alpha 1. Because of
                            // the key check, a name listed twice is loaded only once.
                            AY_View view = AddView(cacheLayer, global::SYVORIX.UIFrame.ViewType.Screen, explicitCacheScreenList[i], 1);
                            if (view != null)
                            {
                                cacheViews[key] = view;
                            }
                        }
                    }
                }
            }

            if (explicitCacheDialogs != null)
            {
                string[] dialogs = explicitCacheDialogs.Split(new char[] { ',' }
                    , StringSplitOptions.RemoveEmptyEntries);

                explicitCacheDialogList = new List<string>(dialogs);

                if (explicitCacheDialogList.Count > 0)
                {
                    for (int i = 0; i < explicitCacheDialogList.Count; i++)
                    {
                        string key = "Dialog-" + explicitCacheDialogList[i];
                        if (!cacheViews.ContainsKey(key))
                        {
                            AY_View view = AddView(cacheLayer, global::SYVORIX.UIFrame.ViewType.Dialog, explicitCacheDialogList[i], 1);
                            if (view != null)
                            {
                                cacheViews[key] = view;
                            }
                        }
                    }
                }
            }
        }


        #endregion

        #region cache

        /// <summary>
        /// Reports whether a view's name appears in the lists parsed by PreloadCacheViews,
        /// comparing names exactly.
        /// </summary>
        private bool IsExplicitCache(ViewType viewType, string viewName)
        {
            for (int i = 0; i < explicitCacheScreenList.Count; i++)
            {
                Debug.Log(explicitCacheScreenList[i]);
            }
            if (viewType == global::SYVORIX.UIFrame.ViewType.Screen)
            {
                return explicitCacheScreenList.IndexOf(viewName) != -1;
            }
            else if (viewType == global::SYVORIX.UIFrame.ViewType.Dialog)
            {
                return explicitCacheDialogList.IndexOf(viewName) != -1;
            }
            else
            {
                return false;
            }
        }

        private AY_View GetViewFromCache(ViewType viewType, string viewName)
        {
            // For example, ViewType.Hud and "Score" give the key "Hud-Score".
            string key = viewType.ToString() + "-" + viewName;
            if (cacheViews.ContainsKey(key))
            {
                return cacheViews[key];
            }

            return null;
        }

        private void CacheView(ViewType viewType, AY_View view)
        {
            if (view != null)
            {
                // The view is deactivated and moved under the cache layer. An existing entry for
                // the key is kept, so the first cached instance of a name is the one reused.
                view.gameObject.SetActive(false);
                view.rectTransform.SetParent(cacheLayer.transform);
                string key = viewType.ToString() + "-" + view.viewName;
                if (!cacheViews.ContainsKey(key))
                    cacheViews[key] = view;
            }
        }
        #endregion
    }
}
