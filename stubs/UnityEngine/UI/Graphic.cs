// Stands in for Unity's UnityEngine.UI graphics (Graphic, Text, Image): data holders, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        // the nearest Canvas on this object or a parent
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }

        // no art sizes are known: the size stays as it is
        public virtual void SetNativeSize() { }

        // called by no renderer here (nothing is drawn); kept for the subclasses that fill a mesh
        protected virtual void OnPopulateMesh(Mesh m) { }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }
}
