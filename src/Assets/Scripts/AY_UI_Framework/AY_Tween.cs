/*
 * Moves and fades UI objects by adding a tween component that advances itself in Update. MoveTo,
 * UGUIFadeTo and UGUIFadeFrom each call Launch, which removes any unfinished tween of the same
 * kind on the object and reads time and easetype. Each frame, Update turns elapsed time into an
 * eased progress and Apply sets the position or alphas. At full progress, Complete removes the
 * component and then runs the oncomplete callback. Arguments come in a Hashtable, usually built
 * with Hash.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace RalbeVex.Public
{
    /// <summary>
    /// iTween风格的补间: a component on the moved/faded object, driven by its Update.
    /// Keys: time, easetype, x, y, islocal (MoveTo), alpha (UGUIFadeTo/UGUIFadeFrom),
    /// oncomplete (a method name sent to oncompletetarget, by default the object; or an Action&lt;object&gt;),
    /// oncompleteparams. A new tween of the same kind on an object replaces the running one.
    /// </summary>
    public class AY_Tween : MonoBehaviour
    {
        /// <summary>
        /// Ease curves Ease understands; easeInSine starts slow, and linear uses progress as it is.
        /// </summary>
        public enum EaseType
        {
            easeInSine,
            linear
        }

        /// <summary>
        /// Pairs its arguments as key, value, key, value; a trailing odd key is dropped, and a
        /// repeated key keeps its last value.
        /// </summary>
        public static Hashtable Hash(params object[] args)
        {
            Hashtable hash = new Hashtable(args.Length / 2);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                hash[args[i]] = args[i + 1];
            }
            return hash;
        }

        /// <summary>
        /// 移动到 (x, y): world position, or local with "islocal"
        /// </summary>
        public static void MoveTo(GameObject target, Hashtable args)
        {
            AY_Tween tween = Launch(target, Kind.Move, args);
            // Both the start position and the target are read in local or world space according to
            // islocal, so the two always match.
            tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
            tween.fromPos = tween.isLocal ? target.transform.localPosition : target.transform.position;
            // A missing x or y keeps that coordinate where it is, and z never changes.
            tween.toPos = new Vector3(args.ContainsKey("x") ? ToFloat(args["x"]) : tween.fromPos.x,
                                      args.ContainsKey("y") ? ToFloat(args["y"]) : tween.fromPos.y,
                                      tween.fromPos.z);
        }

        /// <summary>
        /// 淡入/淡出到alpha (the object's CanvasGroup, else its graphics)
        /// </summary>
        public static void UGUIFadeTo(GameObject target, Hashtable args)
        {
            AY_Tween tween = Launch(target, Kind.Fade, args);
            // UGUIFadeTo uses one target alpha for every graphic, while each graphic starts from
            // its own current alpha.
            tween.toAlpha = ToFloat(args["alpha"]);
            tween.fromAlphas = tween.GetAlphas();
        }

        /// <summary>
        /// 从alpha淡回当前值 (each graphic back to its own)
        /// </summary>
        public static void UGUIFadeFrom(GameObject target, Hashtable args)
        {
            AY_Tween tween = Launch(target, Kind.Fade, args);
            float[] current = tween.GetAlphas();
            // Here the current alphas become the targets, and every graphic starts from the single
            // given alpha.
            tween.toAlphas = current;
            float from = ToFloat(args["alpha"]);
            tween.fromAlphas = new float[current.Length];
            for (int i = 0; i < current.Length; i++)
            {
                tween.fromAlphas[i] = from;
            }
            // Sets the starting alphas at once, so the object does not show at full alpha for a
            // frame before the first Update.
            tween.Apply(0f);
        }

        #region 补间

        private enum Kind
        {
            Move,
            Fade
        }

        private Kind kind;
        private float time;
        private EaseType easeType;
        private float elapsed;
        /// <summary>
        /// Marks a tween that has completed or been replaced, so its Update does nothing while its
        /// deferred Destroy is pending.
        /// </summary>
        private bool finished;
        private Hashtable args;

        private bool isLocal;
        private Vector3 fromPos;
        private Vector3 toPos;

        private float[] fromAlphas;
        private float toAlpha;
        private float[] toAlphas;   // UGUIFadeFrom: one per graphic, else toAlpha for all

        private static AY_Tween Launch(GameObject target, Kind kind, Hashtable args)
        {
            // Launch checks only unfinished tweens of the same kind, so a move and a fade can run
            // together on one object, and a tween already marked is not destroyed twice.
            AY_Tween[] running = target.GetComponents<AY_Tween>();
            for (int i = 0; i < running.Length; i++)
            {
                if (running[i].kind == kind && !running[i].finished)
                {
                    running[i].finished = true;
                    Destroy(running[i]);
                }
            }

            AY_Tween tween = target.AddComponent<AY_Tween>();
            tween.kind = kind;
            tween.args = args;
            // Missing time means one second, not the half second AY_Effect passes by default.
            tween.time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
            if (args.ContainsKey("easetype"))
            {
                tween.easeType = (EaseType)args["easetype"];
            }
            return tween;
        }

        void Update()
        {
            if (finished)
            {
                return;
            }
            elapsed += Time.deltaTime;
            // Progress is clamped to 1, and a time of zero or less finishes on the first Update;
            // e.g. time 0.5 with 0.1-second frames completes on the fifth frame.
            float t = time > 0 ? Math.Min(elapsed / time, 1f) : 1f;
            Apply(Ease(t));
            if (t >= 1f)
            {
                Complete();
            }
        }

        private float Ease(float t)
        {
            if (easeType == EaseType.easeInSine)
            {
                // At half time this gives 1 - cos(π/4) ≈ 0.29, so most of the movement happens
                // near the end.
                return 1f - (float)Math.Cos(t * Math.PI / 2);
            }
            return t;
        }

        private void Apply(float p)
        {
            if (kind == Kind.Move)
            {
                Vector3 pos = new Vector3(fromPos.x + (toPos.x - fromPos.x) * p,
                                          fromPos.y + (toPos.y - fromPos.y) * p,
                                          fromPos.z);
                if (isLocal)
                {
                    transform.localPosition = pos;
                }
                else
                {
                    transform.position = pos;
                }
            }
            else
            {
                float[] values = new float[fromAlphas.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    // Each alpha interpolates from its own start to its own target, or to the
                    // shared toAlpha.
                    float to = toAlphas != null ? toAlphas[i] : toAlpha;
                    values[i] = fromAlphas[i] + (to - fromAlphas[i]) * p;
                }
                SetAlphas(values);
            }
        }

        private void Complete()
        {
            // Marking this tween finished and destroying it before the callback means a callback
            // that starts a new tween of the same kind here finds nothing left to replace.
            finished = true;
            Destroy(this);

            object callback = args["oncomplete"];
            object param = args["oncompleteparams"];
            Action<object> action = callback as Action<object>;
            if (action != null)
            {
                action(param);
            }
            else if (callback != null)
            {
                // A string callback is sent as a message to oncompletetarget if it is a
                // GameObject, else to the tweened object itself.
                GameObject receiver = args["oncompletetarget"] as GameObject;
                if (receiver == null)
                {
                    receiver = gameObject;
                }
                receiver.SendMessage(callback.ToString(), param);
            }
        }

        // 透明度: the CanvasGroup's, else one a graphic
        private float[] GetAlphas()
        {
            // A CanvasGroup on the object takes over: a single alpha is read and written instead
            // of one per child Graphic.
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group)
            {
                return new float[] { group.alpha };
            }
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            float[] alphas = new float[graphics.Length];
            for (int i = 0; i < graphics.Length; i++)
            {
                alphas[i] = graphics[i].color.a;
            }
            return alphas;
        }

        private void SetAlphas(float[] alphas)
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group)
            {
                group.alpha = alphas[0];
                return;
            }
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            // Graphics are matched to alphas by index in GetComponentsInChildren order; if the
            // number of children changes mid-tween, the extra ones on either side are skipped.
            for (int i = 0; i < graphics.Length && i < alphas.Length; i++)
            {
                Color c = graphics[i].color;
                graphics[i].color = new Color(c.r, c.g, c.b, alphas[i]);
            }
        }

        private static float ToFloat(object value)
        {
            return Convert.ToSingle(value);
        }

        #endregion
    }
}
