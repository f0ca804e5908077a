/*
 * Tests SystemConfig's clamped settings, its language callbacks and its save and reload. It then
 * tests AudioDataBase's table defaults and AudioManager's sound effect and music handling. Each
 * AudioManager is made inactive, given its csvTextAsset, then activated. Tests that load their own
 * table put Data/SE.csv back afterwards so later tests see it.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SettingsTests
{
	[Fact]
	public void SystemConfigClampsFiresLanguageChangesOnceAndReloadsWhatItSaved()
	{
		Runtime.Reset();
		var audio = EngineCollection.Inactive<AudioManager>("AudioManager");
		EngineCollection.Set(audio, "csvTextAsset", EngineCollection.Data("Data/SE.csv"));
		audio.gameObject.SetActive(true);

		SystemConfig.SetVolumeBGM(1.5f);
		SystemConfig.SetVolumeSE(-0.2f);
		SystemConfig.SetMoveSense(3f);
		// Out-of-range values clamp. Volumes clamp to 0–1, so 1.5 → 1 and −0.2 → 0. Move sense
		// clamps at 2 above (3 → 2) and at 0.5 below (0.1 → 0.5).
		Assert.Equal(new[] { 1f, 0f, 2f }, new[] { SystemConfig.GetVolumeBGM(), SystemConfig.GetVolumeSE(), SystemConfig.GetMoveSense() });
		SystemConfig.SetMoveSense(0.1f);
		Assert.Equal(0.5f, SystemConfig.GetMoveSense());

		int changes = 0;
		ChangeLanguageCallback count = () => changes++;
		SystemConfig.SetLanguage(MyTextLanguage.English);
		SystemConfig.RegisterChangeLanguageCallback(count);
		SystemConfig.RegisterChangeLanguageCallback(count);
		SystemConfig.SetLanguage(MyTextLanguage.Japanese);
		SystemConfig.SetLanguage(MyTextLanguage.Japanese);
		// English is set before registering, the second registration of the same delegate adds no
		// second call, and the repeated Japanese is no change, so the count is 1.
		Assert.Equal(1, changes);
		Assert.Equal(MyTextLanguage.Japanese, TextLocalize.CurrentLanguage);

		SystemConfig.SetVolumeSE(0.25f);
		SystemConfig.SaveConfig();
		SystemConfig.SetVolumeSE(1f);
		SystemConfig.SetLanguage(MyTextLanguage.TraditionalChinese);
		SystemConfig.ReloadConfig();
		Assert.Equal(0.25f, SystemConfig.GetVolumeSE());
		Assert.Equal(0.5f, SystemConfig.GetMoveSense());
		Assert.Equal(MyTextLanguage.Japanese, SystemConfig.GetLanguage());
		// TraditionalChinese is the second change, and the reload back to the saved Japanese is
		// the third. SE returns to the saved 0.25.
		Assert.Equal(3, changes);
		SystemConfig.UnRegisterChangeLanguageCallback(count);
		SystemConfig.SetLanguage(MyTextLanguage.English);
		Assert.Equal(3, changes);
	}

	[Fact]
	public void AudioDataBaseGivesDefaultsAndPadsShortRows()
	{
		// Columns give the limit second and the priority fourth. The missing columns of "short"
		// fall back to OverrideOld and priority 1000, and an unknown name gets limit 4 and order
		// Old.
		AudioDataBase.Init(new TextAsset("OK_Button,2,1,900,1,0\nshort,3\n"));
		Assert.Equal(2, AudioDataBase.GetLimit("OK_Button"));
		Assert.Equal(900, AudioDataBase.GetPriority("OK_Button"));
		Assert.Equal(SoundPlayType.System, AudioDataBase.GetPlayType("OK_Button"));
		Assert.Equal(3, AudioDataBase.GetLimit("short"));
		Assert.Equal(SoundReplaceMode.OverrideOld, AudioDataBase.GetLimitStyle("short"));
		Assert.Equal(1000, AudioDataBase.GetPriority("short"));
		Assert.Equal(4, AudioDataBase.GetLimit("unknown"));
		Assert.Equal(SoundReplaceOrder.Old, AudioDataBase.GetReplaceOrder("unknown"));
		AudioDataBase.Init(EngineCollection.Data("Data/SE.csv"));
	}

	static AudioManager NewAudioManager(TextAsset table)
	{
		Runtime.Reset();
		var audio = EngineCollection.Inactive<AudioManager>("AudioManager");
		EngineCollection.Set(audio, "csvTextAsset", table);
		return audio;
	}

	[Fact]
	public void SoundEffectsAreFoundByTheirClipNames()
	{
		var audio = NewAudioManager(new TextAsset("move,5,1,100,0,0\nescape,5,1,500,0,0\n"));
		audio.maxEnvSE = 2;
		audio.gameObject.SetActive(true);
		try
		{
			audio.OnPlaySE("move", 1, 1, false, true);
			audio.OnPlaySE("move", 1, 1, false, true);
			int id = audio.OnPlaySE("escape");
			Assert.NotEqual(-1, id);
			Assert.Equal("escape", audio.GetNameSE(id, SoundPlayType.Enviroment));
			audio.SetPitchSE("escape", 2f);
			// The source is expected at index 2 + id among the AudioManager's AudioSources, and
			// SetPitchSE finds it by clip name.
			Assert.Equal(2f, audio.gameObject.GetComponents<AudioSource>()[2 + id].pitch);
		}
		finally { AudioDataBase.Init(EngineCollection.Data("Data/SE.csv")); }
	}

	[Fact]
	public void MusicWithAnIntroKeepsItsVolumeAndItsPlaceAcrossPauses()
	{
		var audio = NewAudioManager(EngineCollection.Data("Data/SE.csv"));
		audio.gameObject.SetActive(true);
		var bgm = audio.gameObject.GetComponents<AudioSource>()[0];
		audio.OnPlayBGM("battle0", 0.5f);
		audio.OnPlayBGMWithIntro("OP", "battle1");
		audio.SetVolumeBGM(1f);
		Assert.Equal(1f, bgm.volume);

		Runtime.Run(0.5f);
		audio.OnPauseBGM();
		audio.OnResumeBGM();
		Runtime.Run(0.8f);
		audio.OnPauseBGM();
		Runtime.Run(0.5f);
		audio.OnResumeBGM();
		// The source plays 0.5 s, is paused and resumed at once, plays 0.8 s more, then stays
		// paused for 0.5 s. Only the 1.3 s of play count, and the source is expected near 0.3 s.
		Assert.InRange(bgm.time, 0.25f, 0.35f);
	}
}
