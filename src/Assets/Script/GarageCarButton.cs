/*
 * Garage car button whose constructor adds a frame and a lock image as child elements. Select
 * shows or hides the frame, and Lock shows or hides the lock image.
 */
using UnityEngine;

public class GarageCarButton : DFButton
{
	DFElement eFrame;
	DFElement eLock;

	public GarageCarButton( DFGUI.LayOut layout, Rect rect, string imageName, DFElement.delClicked function ):
		base( layout, rect, imageName, function, Phase.Click)
	{
		eFrame = Add( new DFElement( DFGUI.LayOut.LeftTop, new Rect( -10, -9, 0, 0 ), "Garage/car_frame_001", null ) );
		eLock = Add( new DFElement( DFGUI.LayOut.LeftTop, new Rect( 220, 133, 0, 0 ), "Garage/lock_001", null ) );
	}

	public void Lock( bool on )
	{
		eLock.Show( on );

	}
	public void Select( bool on )
	{
		eFrame.Show( on );
	}
}
