/*
 * Holds public tuning values for tween effects, namely delays, durations in seconds, animation
 * curves and colors, on a singleton component with no methods of its own.
 */
using UnityEngine;
using DevelopEngine;

public class GameTween : MonoSingleton<GameTween> {
    public float CBInitDel = 0.5f;
    public AnimationCurve CBInitCur;
    public float CBInitDur = 0.3f;
    /// <summary>
    /// Defaults to white with alpha 0, which is fully transparent.
    /// </summary>
    public Color CoverInitColor = new Color(1f, 1f, 1f, 0f);
    public AnimationCurve CBToHpPosCur;
    public AnimationCurve CBToHpScaCur;
    public float CBMoveToHPTime = 0.6f;
    public float CBToHPInterval = 0.06f;
    public Color CharacterUnpressedColor;
    public Color CharacterWhite;
    public AnimationCurve CBFallCur;
    public float CBFallTime = 0.7f;
    public AnimationCurve CBOnCancelCur;
    public float CBOnCancelTime = 0.06f;
    public Color letter4;
    public Color letter5;
    public Color letter6;
    public Color letter7;
    public Color letter8;
    public Color letter9;
}
