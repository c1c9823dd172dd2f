// J01: the boot scene, as the example plays it.
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void J01_Boot()
	{
		Play.Boot();
		Assert.Equal(4, Haunted.SonyNp.Instance().trophy_details.Length);
		foreach (string name in new[] { "Common", "AudioSystem", "AdventureSystem", "SaveLoadController" }) Assert.NotNull(GameObject.Find(name));
		Assert.NotNull(HauntedLua.Instance().lua);

		// Booting again with a system data of other volumes in the save folder: it is loaded and the volumes applied.
		Haunted.SystemData saved = new Haunted.SystemData { system_volume = 40, bgm_volume = 20, se_volume = 60, voice_volume = 80 };
		// Written to the save folder under the name SAVEDATA00.
		File.WriteAllBytes(Path.Combine(Host.SaveDataFolder, "SAVEDATA00"), saved.ToBytes());
		Play.Settle();
		Application.LoadLevel("Void");
		Play.Frames(1);
		Assert.True(Program.Boot());
		Assert.Equal("logo", Application.loadedLevelName);
		AudioSystem audio = AudioSystem.Instance();
		Assert.Equal(new[] { 40, 20, 60, 80 }, new[] { audio.system_volume, audio.bgm_volume, audio.se_volume, audio.voice_volume });
		// The real volumes are the settings divided by 100, so 40 gives 0.4.
		Assert.Equal(new[] { 0.4f, 0.2f, 0.6f, 0.8f }, new[] { audio.real_system_volume, audio.real_bgm_volume, audio.real_se_volume, audio.real_voice_volume });

		// Removed so that later boots do not load these volumes.
		File.Delete(Path.Combine(Host.SaveDataFolder, "SAVEDATA00"));
		new Haunted.SystemData().DataReflection();
	}
}
