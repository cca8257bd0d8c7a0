// Stand-in for Unity's Input, Touch and Event: touches fed by the start (y from the bottom, as in Unity), the first finger also as
// mouse Events for OnGUI (y from the top), and keys held for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape }
	public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
		public bool isMouse { get { return type != EventType.Repaint; } }
	}

	public static class Input
	{
		static List<Touch> touches = new List<Touch>();
		static List<Touch> fed = new List<Touch>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysFed = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		// x, y in screen pixels from the top left; the phase takes effect at the next frame.
		public static void Feed(TouchPhase phase, float x, float y, int fingerId = 0)
		{
			fed.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, Screen.height - y) });
		}

		public static void FeedKey(KeyCode key) { keysFed.Add(key); }

		internal static void BeginFrame()
		{
			for (int i = touches.Count - 1; 0 <= i; i--) {
				Touch t = touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touches.RemoveAt(i);
				else { t.phase = TouchPhase.Stationary; touches[i] = t; }
			}
			foreach (Touch t in fed) {
				int i = touches.FindIndex(o => o.fingerId == t.fingerId);
				if (i < 0) touches.Add(t); else touches[i] = t;
			}
			fed.Clear();
			keys = keysFed;
			keysFed = new HashSet<KeyCode>();
		}

		internal static List<Event> Events()
		{
			List<Event> events = new List<Event>();
			foreach (Touch t in touches) {
				if (t.fingerId != 0 || t.phase == TouchPhase.Stationary) continue;
				EventType type = t.phase == TouchPhase.Began ? EventType.MouseDown : t.phase == TouchPhase.Moved ? EventType.MouseDrag : EventType.MouseUp;
				events.Add(new Event { type = type, mousePosition = new Vector2(t.position.x, Screen.height - t.position.y) });
			}
			events.Add(new Event { type = EventType.Repaint });
			return events;
		}
	}
}
