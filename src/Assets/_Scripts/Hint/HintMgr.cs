/*
 * Keeps the "hint" item count on top of AY_ItemMgr and announces changes through three static
 * UnityEvents that any code can subscribe to. BuyItem runs the AY_ItemMgr purchase, or skips it in
 * test mode. BuyItemCallback maps the result code: 0 is success, 2 is cancel, and any other code
 * is a failure, which remembers the goods id so TryBuyAgain can repeat it. IncreaseHint and
 * DecreaseHint change the count and raise the matching event; hintCount reads the count back.
 */
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class HintMgr
{
    public class HintIncreaseEvent : UnityEvent<int> { }
    public class HintDecreaseEvent : UnityEvent<int> { }
    public class BuyResultEvent : UnityEvent<int, string> { }

    /// <summary>
    /// Id of the last failed purchase; a success or a cancel clears it.
    /// </summary>
    static string buyFailedGoodsId;

    public static HintIncreaseEvent onHintIncrease = new HintIncreaseEvent ();
    public static HintDecreaseEvent onHintDecrease = new HintDecreaseEvent ();
    public static BuyResultEvent onBuyResult = new BuyResultEvent ();

    public static void BuyItem (string goodsId, bool test = false)
    {
        if (test == false)
        {
            AY_ItemMgr.BuyItem (goodsId, (ret) =>
            {
                BuyItemCallback (goodsId, ret);
            });
        }
        else
        {
            // Test mode reports success at once, without going through AY_ItemMgr.
            BuyItemCallback (goodsId, 0);
        }
    }

    static void BuyItemCallback (string goodsId, int ret)
    {
        if (ret == 0)
        {
            // Number of hints the goods carry. The hud argument becomes "count_0", e.g. 5 gives
            // "5_0"; the hud is shown only when the goods map to "hint".
            int count = AY_ItemMgr.GetGoodCountByID (goodsId);
            if (AY_ItemMgr.GetDestItemByID (goodsId) == "hint")
            {
                // GameMethod.IENextFrameMethod defers the hud to the next frame.
                GameMethod.IENextFrameMethod (() =>
                {
                    AY_ViewManager.defaultInstance.AddHud ("AddHintHud", AY_EffectType.None, count + "_0");
                });

                onHintIncrease.Invoke (count);
            }

            onBuyResult.Invoke (0, goodsId);
            buyFailedGoodsId = null;
        }
        else if (ret == 2)
        {
            // Purchase canceled
            buyFailedGoodsId = null;
            onBuyResult.Invoke (2, goodsId);
        }
        else
        {
            buyFailedGoodsId = goodsId;
            onBuyResult.Invoke (1, goodsId);
        }
    }

    public static void TryBuyAgain ()
    {
        if (!string.IsNullOrEmpty (buyFailedGoodsId))
        {
            BuyItem (buyFailedGoodsId);
        }
    }

    public static void IncreaseHint (int count, string source, string alertArgs = null)
    {
        // Negative counts are ignored. Zero passes, and the event fires with 0.
        if (count < 0)
        {
            return;
        }

        AY_ItemMgr.ReceiveItem ("hint", count, null, source);
        onHintIncrease.Invoke (count);
        // The alert hud appears only when the caller passes arguments, and is queued for the next
        // frame.
        if (!string.IsNullOrEmpty (alertArgs))
        {
            GameMethod.IENextFrameMethod (() =>
            {
                AY_ViewManager.defaultInstance.AddHud ("AddHintHud", AY_EffectType.None, alertArgs);
            });
        }
    }
    public static void DecreaseHint (int count)
    {
        if (count < 0)
        {
            return;
        }

        AY_ItemMgr.ConsumeItem ("hint", count);

        onHintDecrease.Invoke (count);
    }
    public static int hintCount
    {
        get
        {
            return AY_ItemMgr.GetItemCount ("hint");
        }
    }
}
