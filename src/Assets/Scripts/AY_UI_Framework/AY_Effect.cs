using UnityEngine;
using System;
using System.Collections;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 界面特效: args "effect" (AY_EffectType), "time", "easetype"; done is called when the effect ends
    /// </summary>
    public static class AY_Effect
    {
        /// <summary>
        /// 单个界面的特效: FadeIn shows it, FadeOut hides it, SlideToLeft/SlideToRight bring it in moving that way
        /// </summary>
        public static void Animate(GameObject go, Hashtable args, Action<object> done)
        {
            // done becomes the tween's oncomplete; an effect with no tween calls it directly, so
            // it always runs once.
            Hashtable tweenArgs = TweenArgs(args, done);
            AY_EffectType effect = GetEffect(args);
            switch (effect)
            {
                case AY_EffectType.FadeIn:
                    // FadeIn fades up from 0 to the alphas the view already has.
                    tweenArgs["alpha"] = 0f;
                    AY_Tween.UGUIFadeFrom(go, tweenArgs);
                    break;
                case AY_EffectType.FadeOut:
                    tweenArgs["alpha"] = 0f;
                    AY_Tween.UGUIFadeTo(go, tweenArgs);
                    break;
                case AY_EffectType.SlideToLeft:
                case AY_EffectType.SlideToRight:
                    // SlideToLeft starts one width to the right and moves left; SlideToRight
                    // mirrors it.
                    SlideIn(go, effect == AY_EffectType.SlideToLeft ? 1 : -1, tweenArgs);
                    break;
                default:
                    done(null);
                    break;
            }
        }

        /// <summary>
        /// 两个界面的切换: slides push from out and to in; FadeIn fades to in over from, FadeOut fades from out
        /// (from is null when there is no view before to)
        /// </summary>
        public static void Transition(GameObject from, GameObject to, Hashtable args, Action<object> done)
        {
            AY_EffectType effect = GetEffect(args);
            // Taken before any tween moves from, so end can put it back.
            Vector3 fromPos = from ? from.transform.localPosition : Vector3.zero;
            // from ends where it started (it may be cached and shown again)
            Action<object> end = param =>
            {
                if (from)
                {
                    from.transform.localPosition = fromPos;
                }
                done(param);
            };

            if (effect == AY_EffectType.SlideToLeft || effect == AY_EffectType.SlideToRight)
            {
                int side = effect == AY_EffectType.SlideToLeft ? 1 : -1;
                if (from)
                {
                    // its own end puts it back too, should its last step come after to's end
                    Hashtable outArgs = TweenArgs(args, p => from.transform.localPosition = fromPos);
                    // With a layer 1080 wide and SlideToLeft, from leaves for x - 1080 while to
                    // comes in from x + 1080.
                    outArgs["x"] = fromPos.x - side * Width(from);
                    outArgs["islocal"] = true;
                    AY_Tween.MoveTo(from, outArgs);
                }
                SlideIn(to, side, TweenArgs(args, end));
            }
            else if (effect == AY_EffectType.FadeIn)
            {
                Animate(to, args, end);
            }
            else if (effect == AY_EffectType.FadeOut && from)
            {
                Animate(from, args, end);
            }
            else
            {
                end(null);
            }
        }

        // 从一侧滑入到当前位置: side 1 from the right, -1 from the left
        private static void SlideIn(GameObject go, int side, Hashtable tweenArgs)
        {
            Vector3 pos = go.transform.localPosition;
            // The view jumps off to the side first, then the tween brings it back to where it was.
            go.transform.localPosition = new Vector3(pos.x + side * Width(go), pos.y, pos.z);
            tweenArgs["x"] = pos.x;
            tweenArgs["islocal"] = true;
            AY_Tween.MoveTo(go, tweenArgs);
        }

        private static Hashtable TweenArgs(Hashtable args, Action<object> done)
        {
            // Time defaults to 0.5 s here and is always passed, so AY_Tween's own 1 s default
            // never applies.
            Hashtable tweenArgs = AY_Tween.Hash("time", args.ContainsKey("time") ? args["time"] : 0.5f);
            if (args.ContainsKey("easetype"))
            {
                tweenArgs["easetype"] = args["easetype"];
            }
            if (done != null)
            {
                tweenArgs["oncomplete"] = done;
            }
            return tweenArgs;
        }

        private static AY_EffectType GetEffect(Hashtable args)
        {
            // "effect" must hold an AY_EffectType; any other boxed type throws on the cast.
            return args.ContainsKey("effect") ? (AY_EffectType)args["effect"] : AY_EffectType.None;
        }

        // 滑动距离: the width of the layer the view lies in, else of the screen
        private static float Width(GameObject go)
        {
            RectTransform parent = go.transform.parent as RectTransform;
            float width = parent != null ? parent.rect.width : 0f;
            // A parent with no RectTransform or zero width falls back to the screen width in
            // pixels.
            return width > 0 ? width : Screen.width;
        }
    }
}
