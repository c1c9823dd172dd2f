// J26: the AudioSystem's BGM, SE, voice and system sounds in their volume groups.
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void J26_Audio()
	{
		Play.Boot();
		AudioSystem audio = AudioSystem.Instance();
		// Called at the start and again at the end, after bgm_volume and se_volume are changed
		// below, so each run begins from a fresh SystemData.
		new Haunted.SystemData().DataReflection();
		audio.StopBgm(0);
		audio.StopVoice();
		Play.Frames(1);

		// BGM fades in from 0.3 to full, in the BGM group (volume 50).
		AudioSourceWrapper title = audio.PlayBgm("CORP-BD-BGM011-TITLE");
		// 0.15 = 0.3 (fade start) × 0.5 (BGM group volume 50).
		Assert.Equal(0.15f, title.audio_source.volume, 3);
		Play.Frames(20);
		Assert.Equal(0.5f, title.audio_source.volume, 3);

		// Cross-fade: the title fades out and stops while the chase fades in.
		AudioSourceWrapper chase = audio.PlayBgm("CORP-BD-BGM021-CHASE");
		Play.Frames(5);
		Assert.True(title.is_fading && chase.is_fading);
		Play.Frames(20);
		Assert.False(title.is_playing);
		Assert.True(audio.CheckPlayBgm("CORP-BD-BGM021-CHASE"));

		// Pause fades out and holds; resume comes back at full volume.
		audio.PauseBgm();
		Play.Frames(20);
		Assert.True(chase.is_pausing && !chase.audio_source.isPlaying);
		audio.ResumeBgm();
		Play.Frames(20);
		Assert.True(chase.audio_source.isPlaying);
		Assert.Equal(0.5f, chase.audio_source.volume, 3);
		audio.bgm_volume = 80;
		// 80 / 100 applies at once to the track already playing.
		Assert.Equal(0.8f, chase.audio_source.volume, 3);

		// SE plays once for its length at the SE group's volume.
		audio.se_volume = 40;
		AudioSourceWrapper se = audio.PlaySe("SE_KNOCK");
		Assert.True(audio.IsPlayingSe());
		// 40 / 100 from the SE group volume.
		Assert.Equal(0.4f, se.audio_source.volume, 3);
		Play.Frames(5);
		Assert.False(audio.IsPlayingSe());

		// Voice shows its subtitle while it plays.
		tk2dTextMesh subtitle = new GameObject("SubtitleText").AddComponent<tk2dTextMesh>();
		audio.PlayVoice("V_AYUMI_0001", "Is anyone there?");
		Play.Frames(1);
		Assert.True(audio.IsPlayingVoice() && subtitle.renderer.enabled);
		Assert.Equal("Is anyone there?", subtitle.text);
		Play.Frames(15);
		Assert.False(audio.IsPlayingVoice() || subtitle.renderer.enabled);

		// System sounds play their clip at the system group's volume (75).
		audio.PlaySystem(AudioSystem.SystemClip.kDecide);
		// Single fails unless exactly one AudioSource is playing the Decide clip.
		AudioSource system = audio.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name == "Decide");
		Assert.Equal(0.75f, system.volume, 3);

		audio.StopBgm(0);
		Assert.False(audio.CheckPlayBgm("CORP-BD-BGM021-CHASE"));
		Object.Destroy(subtitle.gameObject);
		new Haunted.SystemData().DataReflection();
		Play.Frames(1);
	}
}
