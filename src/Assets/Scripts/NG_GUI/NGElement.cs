/*
 * Base node of a GUI tree. Each element keeps a layout anchor, a rect relative to its parent, an
 * optional texture and a child list. Draw renders the element and then its children. GetPosition
 * resolves a rect inside the parent's resolved rect, or at the root inside the screen size divided
 * by the NGG ratio, so positions nest through every ancestor. The NG namespace adds small size and
 * rect classes with component-wise + and -.
 */
using UnityEngine;
using System.Collections.Generic;
using NG;


	public class NGElement {
		
		public NGGUI.LAYOUT layout;
		public Rect rect;
		
		protected Texture texture; //  modified 2012.02.21
		
		protected NGElement parent;
		
		
		protected bool show = true;
		
		public List<NGElement> childs;
		
		public string tag;
		
		public NGElement()
		{
			
		}
		
		/// <summary>
		/// When a texture name is given and the width is 0, the rect takes the texture's pixel
		/// size. Only this constructor creates the child list.
		/// </summary>
		public NGElement(NGGUI.LAYOUT layout, Rect rect, string textureName = null, bool debug = false)
		{
			this.layout = layout;
			this.rect = rect;
			
			childs = new List<NGElement>();
			if(textureName != null) {
				texture = (Texture2D)Resources.Load(textureName, typeof(Texture2D));
				if(this.rect.width == 0) {
					this.rect.width = texture.width;
					this.rect.height = texture.height;
					if(debug) Debug.Log ("this.rect.width = "+this.rect.width);
					
				}
			}
			
		}
		
		public virtual void Show(bool show)
		{
			this.show = show;
		}
		
		/// <summary>
		/// Setting parent makes the child's position resolve inside this element. The child is
		/// returned so calls can be chained.
		/// </summary>
		public NGElement Add(NGElement element)
		{
			childs.Add(element);
			element.parent = this;
			return element;	
		}
		
		public void Draw(bool showLog = false)
		{
			DrawMe(showLog);
			DrawChils();
			
		}
		
		public void ChangePosition(NGGUI.LAYOUT layout, Rect rect)
		{
			this.layout = layout;
			this.rect = rect;
		}

		
		public void ChangeTexture(Texture texture) { this.texture = texture; }
		
		public void ChangeImage(string imagename)
		{
			// Sprites/0 , Sprites/1 , 	Icon/1, 		
			texture = (Texture2D)Resources.Load(imagename, typeof(Texture2D));
		}
		
		// 2012.02.26
		public Rect GetPosition(Rect r)
		{
			// Same resolution as GetPosition(), but for a given rect; NGButton uses it for its hit
			// area.
			if(parent == null) {
				return NGGUI.Layout(NGGUI.LAYOUT.LayoutLT, new Rect(0, 0, Screen.width / NGG.GetRatio(), Screen.height / NGG.GetRatio()), layout, r);
			}
			
			return NGGUI.Layout(NGGUI.LAYOUT.LayoutLT, parent.GetPosition(), layout, r);
		}
		
		public Rect GetPosition()
		{
			if(parent == null) {
				return NGGUI.Layout(NGGUI.LAYOUT.LayoutLT, 
					new Rect(0, 0, Screen.width / NGG.GetRatio(), Screen.height / NGG.GetRatio()), layout, rect);
			}
			
			
			return NGGUI.Layout(NGGUI.LAYOUT.LayoutLT, parent.GetPosition(), layout, rect);
		}
		
		
		
		
		
		public virtual void DrawChils()
		{
			if(childs.Count <= 0) return;

			// 역순으로 해야 순서대로 그려짐
			for(int i=childs.Count-1; 0<=i; i--) {
				NGElement element = childs[i];
				element.Draw();
			}
		}
		
		// 2012.02.21
		public virtual void DrawMe(bool showLog = false)
		{
			// show is checked only here; Draw still calls the base DrawChils, which draws the
			// children of a hidden element.
			if(show == false) return;
			
			if(texture == null) return;
			NGG.DrawTextureRatio (NGGUI.LAYOUT.LayoutLT, GetPosition(), texture);
		}
	}

	
	namespace NG
	{
		public class NGSize
		{
			public float width = 0;
			public float height = 0;
			
			public NGSize()
			{
				width = 0;
				height = 0;
			}
			
			public NGSize(float width, float height)
			{
				this.width = width;
				this.height = height;
			}
			
			public static NGSize operator +(NGSize s1, NGSize s2)
			{
				return new NGSize(s1.width + s2.width, s1.height + s2.height);
			}
			
			public static NGSize operator -(NGSize s1, NGSize s2)
			{
				return new NGSize(s1.width - s2.width, s1.height - s2.height);
			}
		}
		
		/// <summary>
		/// Unlike Unity's Rect, addition and subtraction also combine width and height.
		/// </summary>
		public class NGRect
		{
			public float x;
			public float y;
			public float width = 0;
			public float height = 0;
			
			public NGRect()
			{
				x = 0;
				y = 0;
				width = 0;
				height = 0;
			}
			
			public NGRect(float x, float y, float width, float height)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
			}
			
			public static NGRect operator +(NGRect r1, NGRect r2)
			{
				return new NGRect(r1.x + r2.x, r1.y + r2.y, r1.width + r2.width, r1.height + r2.height);
			}
			
			public static NGRect operator -(NGRect r1, NGRect r2)
			{
				return new NGRect(r1.x - r2.x, r1.y - r2.y, r1.width - r2.width, r1.height - r2.height);
			}
			
		}
		
		
		
	}
