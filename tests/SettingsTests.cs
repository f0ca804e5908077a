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
		Assert.Equal(3, changes);
		SystemConfig.UnRegisterChangeLanguageCallback(count);
		SystemConfig.SetLanguage(MyTextLanguage.English);
		Assert.Equal(3, changes);
	}

	[Fact]
	public void AudioDataBaseGivesDefaultsAndPadsShortRows()
	{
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
}
