using UnityEngine;

/**
 * 누르고 떼면 Clicked 되는 버튼. 터치 처리는 DFImage 의 것.
 * */
public class DFButton : DFImage {
	public enum Phase
	{
		Click,
	};

	protected Phase phase = Phase.Click;

	public DFButton(DFGUI.LayOut layout, Rect rect, string imageName, delClicked function, Phase phase)
	: base(layout, rect, imageName, function)
	{
		this.phase = phase;
	}

	public DFButton(DFGUI.LayOut layout, Rect rect, Texture texture, delClicked function, Phase phase)
	: base(layout, rect, texture, function)
	{
		this.phase = phase;
	}
}
