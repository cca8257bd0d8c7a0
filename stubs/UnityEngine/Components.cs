// Stand-in for Unity's Rigidbody, AudioSource, AudioClip, Animation, Camera, Collider, Collision and AssetBundle. There is no physics
// engine and no sound: a rigidbody moves by its velocity at each fixed step, a sound or an animation plays for its length of game time,
// and a sound played while not muted is reported with its clip and volume.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity = velocity + new Vector3(0, -9.81f, 0) * dt;
			transform.position = transform.position + velocity * dt;
		}
	}

	public class Collider : Component { }

	public class Collision
	{
		public GameObject gameObject;
		public Collision(GameObject other) { gameObject = other; }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float level = 1;
		public float volume { get { return level; } set { level = Mathf.Clamp(value, 0, 1); } }
		public bool mute;
		public bool loop;
		public AudioRolloffMode rolloffMode;
		float playUntil = -1;

		public bool isPlaying { get { return 0 <= playUntil && (loop || Time.time < playUntil); } }
		// Reports each clip played while not muted.
		public void Play()
		{
			if (clip == null) return;
			playUntil = Time.time + clip.length;
			if (!mute) Player.report("sound: " + clip.name + " volume " + volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		}
		public void Stop() { playUntil = -1; }
	}

	public class Animation : Behaviour
	{
		public float length = 1;
		float playUntil = -1;

		public bool isPlaying { get { return Time.time < playUntil; } }
		public bool Play() { return Play("default"); }
		public bool Play(string name) { playUntil = Time.time + length; return true; }
		public void Stop() { playUntil = -1; }
	}

	public class Camera : Behaviour { }

	public class AssetBundle : Object
	{
		public byte[] bytes;

		public void Unload(bool unloadAllLoadedObjects) { bytes = null; }
	}
}
