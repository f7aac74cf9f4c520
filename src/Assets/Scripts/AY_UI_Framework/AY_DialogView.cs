using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 对话框界面: stacked over the screen, behind one overlay
    /// </summary>
    public class AY_DialogView : AY_View
    {
        // 关闭按钮: every dialog's "btn_CloseDialog" closes it, unless the dialog gives the key its own action
        private const string CloseKey = "btn_CloseDialog";

        protected override void InitButton()
        {
            if (!BtnActions.ContainsKey(CloseKey))
            {
                BtnActions.Add(CloseKey, NormalCloseDialog);
            }
            base.InitButton();
        }

        /// <summary>
        /// 关闭此对话框 (with the manager's predefined close effect)
        /// </summary>
        protected void NormalCloseDialog()
        {
            viewManager.CloseDialog(this, AY_Tween.Hash("name", "dialogClose"));
        }
    }
}
