namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 视图类型 (the names are part of the cache keys: "Screen-HomeScreen")
    /// </summary>
    public enum ViewType
    {
        None,
        Screen,
        Dialog,
        Hud,
        Loading
    }
}
