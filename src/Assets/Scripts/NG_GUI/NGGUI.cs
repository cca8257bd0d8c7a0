using UnityEngine;

namespace NG
{
	public class NGGUI
	{
		public enum LAYOUT
		{
			LayoutLT,
			LayoutCT,
			LayoutRT,
			LayoutCC,
			LayoutLB,
			LayoutCB,
			LayoutRB,
		}

		// CT, CC, CB: x from the centre; RT, RB: x from the right edge; CC: y from the middle; LB, CB, RB: y from the bottom edge.
		public static Rect Layout(LAYOUT parentLayout, Rect parentRect, LAYOUT layout, Rect rect)
		{
			Rect r = new Rect(parentRect.x + rect.x, parentRect.y + rect.y, rect.width, rect.height);

			if(layout == LAYOUT.LayoutCT || layout == LAYOUT.LayoutCC || layout == LAYOUT.LayoutCB) {
				r.x = parentRect.x + (parentRect.width - rect.width) / 2 + rect.x;
			}
			else if(layout == LAYOUT.LayoutRT || layout == LAYOUT.LayoutRB) {
				r.x = parentRect.x + parentRect.width - rect.width - rect.x;
			}

			if(layout == LAYOUT.LayoutCC) {
				r.y = parentRect.y + (parentRect.height - rect.height) / 2 + rect.y;
			}
			else if(layout == LAYOUT.LayoutLB || layout == LAYOUT.LayoutCB || layout == LAYOUT.LayoutRB) {
				r.y = parentRect.y + parentRect.height - rect.height - rect.y;
			}
			return r;
		}

		public static NGRect Layout(LAYOUT layout, NGRect rect, NGSize size)
		{
			Rect r = Layout(LAYOUT.LayoutLT, new Rect(0, 0, size.width, size.height), layout, new Rect(rect.x, rect.y, rect.width, rect.height));
			return new NGRect(r.x, r.y, r.width, r.height);
		}
	}
}
