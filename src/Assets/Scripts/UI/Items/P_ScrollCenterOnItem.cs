/*
 * Turns a horizontal scroll view into paged scrolling. Init gathers each page's centering x and
 * then Reset jumps to page 0. When a drag ends, the nearest page is chosen and a SpringPosition on
 * the content glides it there, while the page icons and a localized title and body follow the
 * current page. The spring is switched off during a drag so it does not pull against the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX;

public class P_ScrollCenterOnItem : ScrollRect {

    private float[] CenterPosition;
    private float Modify;

    private SpringPosition ContentSpring;

    private int CurIndex;

    private PageIconsAndText Icons;
    private Sprite pageIconG;
    private Sprite pageIconW;

    protected override void Awake() {
        base.Awake();
        Init();
    }

    public void Init() {
        movementType = MovementType.Clamped;

        Modify = 0.03f;
        // Zero deceleration removes inertia, so after release the spring is the only thing that
        // moves the content.
        decelerationRate = 0f;

        ContentSpring = content.GetComponent<SpringPosition>();

        Icons = GetComponent<PageIconsAndText>();
        pageIconG = Icons.PageIconOff;
        pageIconW = Icons.PageIconOn;

        GetCenterInfo();
        Reset();
    }

    public void Reset() {
        content.localPosition = new Vector3(CenterPosition[0], content.localPosition.y);
        CurIndex = 0;
        Icons.PageIcon[0].sprite = pageIconW;
        for (int i = 1; i < Icons.PageIcon.Length; i++) {
            Icons.PageIcon[i].sprite = pageIconG;
        }
        // Text keys are 1-based: page 0 uses the suffixes "A1" and "B1".
        Icons.Title.text = AY_Localization.GetText(Icons.TextTpye + "A1");
        Icons.Contenet.text = AY_Localization.GetText(Icons.TextTpye + "B1");  
    }

    public void GetCenterInfo() {
        P_ScrollCenterItemInfo[] infos = GetComponentsInChildren<P_ScrollCenterItemInfo>();
        CenterPosition = new float[infos.Length];
        for (int i = 0; i < infos.Length; i++) {
            // Child names must be 0 to n-1 with no repeats; an index of n or more throws, and a
            // repeated index leaves some other slot at 0.
            CenterPosition[infos[i].Index] = infos[i].CenterX;
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        ContentSpring.enabled = false;
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        base.OnEndDrag(eventData);
        int index = -1;
        float nearestDistance = -1f;
        for (int i = 0; i < CenterPosition.Length; i++) {
            if (nearestDistance < 0f) {
                // Dividing by Modify (0.03) makes the current page look about 33 times farther
                // away, so even a short drag changes the page. With the current center at 0, the
                // next at -500 and the content at -20, the current page scores 667 and the next
                // 480, so the next page wins.
                nearestDistance = Mathf.Abs(CenterPosition[i] - content.localPosition.x); if (i == CurIndex) { nearestDistance /= Modify; }
                index = 0;
            }
            else {
                float distance = Mathf.Abs(CenterPosition[i] - content.localPosition.x); if (i == CurIndex) { distance /= Modify; }
                if (nearestDistance > distance) {
                    nearestDistance = distance;
                    index = i;
                }
            }
        }

        DoChange(index);
    }

    public void DoChange(int index) {
        // The icons are swapped before CurIndex is overwritten, because the old index says which
        // icon to turn off.
        ChangePagePointAndInfo(CurIndex, index);
        CurIndex = index;
        ContentSpring.target = new Vector3(CenterPosition[index], ContentSpring.target.y);
        ContentSpring.enabled = true;
    }

    private void ChangePagePointAndInfo(int curP, int newP) {
        if (curP != newP) {
            Icons.PageIcon[curP].sprite = pageIconG;
            Icons.PageIcon[newP].sprite = pageIconW;
            Icons.Title.text = AY_Localization.GetText(Icons.TextTpye + "A" + (newP + 1));
            Icons.Contenet.text = AY_Localization.GetText(Icons.TextTpye + "B" + (newP + 1));            
        }
    }
}
