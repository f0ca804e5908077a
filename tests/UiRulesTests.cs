using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UiRulesTests
{
	[Fact]
	public void GetRgbColorReadsRgbAndArgb()
	{
		Assert.Equal(new Color(1f, 130f / 255f, 0f, 1f), UIColorController.GetRgbColor(UIColorController.NORMAL_COLOR));
		Color c = UIColorController.GetRgbColor(0x80FF0000U);
		Assert.Equal(128f / 255f, c.a);
		Assert.Equal(new[] { 1f, 0f, 0f }, new[] { c.r, c.g, c.b });
	}

	[Fact]
	public void UpdateLayoutColorFollowsTheTags()
	{
		Runtime.Reset();
		UIColorController.SetColor(GameUIColorMode.DEAD);
		var shadow = new GameObject("Shadow", typeof(Image)) { tag = "ShadowColor" };
		var ignored = new GameObject("Ignored", typeof(Image)) { tag = "IgnoreChangeColor" };
		var text = new GameObject("Text", typeof(Text));
		var slider = new GameObject("Slider", typeof(Slider));
		UIColorController.UpdateLayoutColor(new[] { shadow.transform, ignored.transform, text.transform, slider.transform });
		UIColorController.SetColor(GameUIColorMode.NORMAL);

		Color main = UIColorController.GetRgbColor(UIColorController.DEAD_COLOR);
		Assert.Equal(UIColorController.GetRgbColor(UIColorController.DEAD_SHADOW_COLOR), shadow.GetComponent<Image>().color);
		Assert.Equal(Color.white, ignored.GetComponent<Image>().color);
		Assert.Equal(main, text.GetComponent<Text>().color);
		var colors = slider.GetComponent<Slider>().colors;
		Assert.Equal(new[] { main, main, main }, new[] { colors.normalColor, colors.highlightedColor, colors.pressedColor });
	}

	[Fact]
	public void DialogAndUnlockCheckCallbacksRegisteredTwiceFireOnce()
	{
		Runtime.Reset();
		SaveData.Instance.Delete();
		var dialog = EngineCollection.Inactive<DialogManager>("Dialog");
		var layer = new GameObject("Layer", typeof(CanvasGroup));
		EngineCollection.Set(dialog, "bgObj", layer);
		EngineCollection.Set(dialog, "dialogObj", layer);
		EngineCollection.Set(dialog, "isAutoStart", false);
		dialog.gameObject.SetActive(true);
		int opens = 0;
		DialogManagerCallback onDialog = (sender, type) => { if (type == DialogManagerCallbackType.OPEN) opens++; };
		dialog.RegisterDialogCallback(onDialog);
		dialog.RegisterDialogCallback(onDialog);
		dialog.Open();
		Assert.Equal(1, opens);
		dialog.UnRegisterDialogCallback(onDialog);
		dialog.Open();
		Assert.Equal(1, opens);

		var unlock = EngineCollection.Inactive<UnlockCheckManager>("UnlockCheck");
		int checks = 0;
		UnlockCheckedCallback onChecked = () => checks++;
		unlock.RegisterUnlockCheckedCallback(onChecked);
		unlock.RegisterUnlockCheckedCallback(onChecked);
		unlock.gameObject.SetActive(true);
		Assert.Equal(1, checks);
	}
}
