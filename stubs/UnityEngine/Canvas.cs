// Stand-in for UnityEngine's Canvas and CanvasGroup: data holders (nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
