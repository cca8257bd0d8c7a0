using UnityEngine;

// The music: its clip loops while it is enabled.
public class SoundBGM : Sound {

	void Start()
	{
		Enable(MainGUI.Int2Bool(PlayerPrefs.GetInt("Option.BGM")));
	}

	public override void Enable(bool on)
	{
		base.Enable(on);
		if(on) {
			audio.loop = true;
			if(!audio.isPlaying) audio.Play();
		}
		else {
			audio.Stop();
		}
	}
}
