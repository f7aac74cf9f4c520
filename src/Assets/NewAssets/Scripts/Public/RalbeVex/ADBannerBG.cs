/*
 * Draws a solid-colored quad along the bottom edge of the canvas, as tall as the ad banner, to sit
 * behind it. The graphic survives scene loads. On every mesh rebuild it clears its vertex list,
 * builds one quad from the canvas rect and the banner height, and fills the mesh from that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * ADBannerbBG.
 */

namespace RalbeVex.Private
{
	public class AY_ADBannerBG:Graphic{

		private List<UIVertex[] > uiVertexs = new List<UIVertex[]>();
		
		public override Texture  mainTexture
		{
			get{ 
				// A white texture lets the vertex color alone decide the fill.
				return Texture2D.whiteTexture;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(this.gameObject);
		}
		
		
		UIVertex[] SetVbo(Vector2[] vertices,Vector2[] uvs)
		{
			// The array is fixed at four entries, and the only caller passes exactly four
			// positions and four uvs.
			UIVertex[] vbo = new UIVertex[4];
			for (int i = 0; i < vertices.Length; i++)
			{
				var vert = UIVertex.simpleVert;
				vert.color = color;
				vert.position = vertices[i];
				vert.uv0 = uvs[i];
				vbo[i] = vert;
			}
			return vbo;
		}

		void AddADBannerBG(){

			Vector2 uv0 = new Vector2 (0f, 0f);
			Vector2 uv1 = new Vector2 (0f, 0f);
			Vector2 uv2 = new Vector2 (0f, 0f);
			Vector2 uv3 = new Vector2 (0f, 0f);

			if (canvas != null) {
				Rect rect = canvas.GetComponent<RectTransform>().rect;
				// The canvas rect is centered on its pivot, so halving it gives the bottom-left
				// corner; an 800x600 rect gives (-400,-300).
				Vector2 anchorLeftBottom = new Vector2(-rect.width / 2, -rect.height / 2);
				float bannerHeight = AY_AdsUtils.GetADBannerHeight();
				// Corners run bottom-left, top-left, top-right, bottom-right, the winding
				// AddUIVertexQuad expects.
				Vector2 v0 = anchorLeftBottom + new Vector2(0, 0);
				Vector2 v1 = anchorLeftBottom + new Vector2(0, bannerHeight);
				Vector2 v2 = anchorLeftBottom + new Vector2(rect.width, bannerHeight);
				Vector2 v3 = anchorLeftBottom + new Vector2(rect.width,0);

				UIVertex[] vbo = SetVbo(new Vector2[] { v0, v1,v2,v3}, new Vector2[] {uv0, uv1,uv2,uv3});
				uiVertexs.Add (vbo);
				
			}

		}



		protected override void OnPopulateMesh(Mesh mesh)
	{
		VertexHelper vh = new VertexHelper(mesh);
		vh.Clear();
		// Cleared on every rebuild so quads from earlier rebuilds are not drawn again.
		uiVertexs.Clear();


		AddADBannerBG ();

		for (int i = 0; i < uiVertexs.Count; i++) {
			vh.AddUIVertexQuad(uiVertexs[i]);
		}
		
		vh.FillMesh(mesh);
		}
		
	}


}
