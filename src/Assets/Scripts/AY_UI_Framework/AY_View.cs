using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 所有界面的基类 (screens, dialogs, huds, and the manager itself)
    /// </summary>
    public class AY_View : MonoBehaviour
    {
        // 安卓返回键对应的按钮名称
        private const string AndroidBackKey = "btn_AndroidBack";

        #region 属性

        private string _viewName;

        public string viewName
        {
            get { return _viewName; }
        }

        public void SetViewName(string name)
        {
            _viewName = name;
        }

        protected AY_ViewManager viewManager;

        public void SetViewManager(AY_ViewManager manager)
        {
            viewManager = manager;
        }

        [SerializeField]
        protected ADBannerMode mADBannerMode;

        public ADBannerMode GetAdBannerMode()
        {
            return mADBannerMode;
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        private CanvasGroup _canvasGroup;

        // 界面根节点的CanvasGroup, added when the prefab has none
        private CanvasGroup canvasGroup
        {
            get
            {
                if (!_canvasGroup)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                    if (!_canvasGroup)
                    {
                        _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return _canvasGroup;
            }
        }

        /// <summary>
        /// 显示/隐藏界面 (0 hidden, 1 shown)
        /// </summary>
        public float alpha
        {
            set { canvasGroup.alpha = value; }
        }

        /// <summary>
        /// 界面是否可交互 (a dialog over the screen sets it false until it closes)
        /// </summary>
        public bool interactable
        {
            set { canvasGroup.interactable = value; }
        }

        #endregion

        #region 触碰开关

        private int disableSerial = 0;

        /// <summary>
        /// 恢复触碰
        /// </summary>
        public void SetEnable()
        {
            disableSerial++;
            canvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// 禁用触碰: time 0 until SetEnable, time > 0 for that many seconds (the last call wins)
        /// </summary>
        public void SetDisable(float time = 0)
        {
            disableSerial++;
            canvasGroup.blocksRaycasts = false;
            if (time > 0)
            {
                StartCoroutine(EnableLater(time, disableSerial));
            }
        }

        IEnumerator EnableLater(float time, int serial)
        {
            yield return new WaitForSeconds(time);
            if (serial == disableSerial)
            {
                SetEnable();
            }
        }

        // 自身或上层是否禁用了触碰
        private bool IsInputBlocked()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group && (!group.blocksRaycasts || !group.interactable))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 生命周期

        /// <summary>
        /// 加载完成后 (the frame after OnLoad) 触发
        /// </summary>
        public event Action OnLoadUpdated;

        public virtual void OnInit()
        {
            InitButton();
        }

        public virtual void OnLoad(object args)
        {
            StartCoroutine(LoadUpdated());
        }

        IEnumerator LoadUpdated()
        {
            yield return null;
            if (OnLoadUpdated != null)
            {
                OnLoadUpdated();
            }
        }

        public virtual void OnUnload()
        {
        }

        public virtual void OnUninit()
        {
        }

        public virtual void OnEnterBegin()
        {
        }

        public virtual void OnEnterEnd()
        {
        }

        public virtual void OnExitBegin()
        {
        }

        public virtual void OnExitEnd()
        {
        }

        #endregion

        #region 按钮

        /// <summary>
        /// 按钮名称 -> 点击事件 (looked up when the button is clicked)
        /// </summary>
        protected Dictionary<string, Action> BtnActions = new Dictionary<string, Action>();

        /// <summary>
        /// 绑定界面下所有的AY_Button: subclasses add their BtnActions, then call base.InitButton()
        /// </summary>
        protected virtual void InitButton()
        {
            AY_Button[] buttons = GetComponentsInChildren<AY_Button>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                AY_Button button = buttons[i];
                button.OnBtnClick += () => OnButtonClick(button.gameObject.name);
            }
        }

        private void OnButtonClick(string btnName)
        {
            Action action;
            if (BtnActions.TryGetValue(btnName, out action))
            {
                action();
            }
        }

        #endregion

        #region 安卓返回键

        private static AY_ViewManager backKeyManager;
        private static int backKeyFrame = -1;

        protected void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackKey();
            }
        }

        // the key goes to one view a frame: the first view to update finds the top one
        private void OnBackKey()
        {
            if (viewManager == null || transform.parent == null || transform.parent.parent == null)
            {
                return;
            }
            if (backKeyManager == viewManager && backKeyFrame == Time.frameCount)
            {
                return;
            }
            backKeyManager = viewManager;
            backKeyFrame = Time.frameCount;

            AY_View top = GetBackKeyView(transform.parent.parent);
            if (top != null)
            {
                top.OnButtonClick(AndroidBackKey);
            }
        }

        /// <summary>
        /// 返回键的目标: the top view, going down the layers (loading, huds, dialogs, screen).
        /// A hud takes the key only if it has a btn_AndroidBack (the loading hud: even while touch is disabled);
        /// else the last dialog, or the screen, takes it unless its touch is disabled.
        /// </summary>
        private static AY_View GetBackKeyView(Transform viewRoot)
        {
            for (int l = viewRoot.childCount - 1; l >= 0; l--)
            {
                Transform layer = viewRoot.GetChild(l);
                if (!layer.gameObject.activeSelf)
                {
                    continue;
                }
                for (int i = layer.childCount - 1; i >= 0; i--)
                {
                    AY_View view = layer.GetChild(i).GetComponent<AY_View>();
                    if (!view || !view.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (view is AY_HudView)
                    {
                        if (view.BtnActions.ContainsKey(AndroidBackKey))
                        {
                            return view;
                        }
                        continue;
                    }
                    return view.IsInputBlocked() ? null : view;
                }
            }
            return null;
        }

        #endregion
    }
}
