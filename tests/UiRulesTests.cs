/*
 * Checks UI behaviour through the engine test runtime: colour parsing and tag-driven recolouring,
 * de-duplicated dialog and unlock callbacks, input being re-enabled after dialogs and senders go
 * away, button tint recovery, licence entry sizing and screenshot cleanup. Each test resets the
 * runtime first, builds bare GameObjects, fills private fields with EngineCollection.Set while the
 * object is inactive, then activates it so its startup code sees those fields.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UiRulesTests
{
	[Fact]
	public void GetRgbColorReadsRgbAndArgb()
	{
		// A six-digit value is read as opaque RGB.
		Assert.Equal(new Color(1f, 130f / 255f, 0f, 1f), UIColorController.GetRgbColor(UIColorController.NORMAL_COLOR));
		// An eight-digit value is read as ARGB: the top byte 0x80 is alpha 128/255 and the next
		// byte FF is full red.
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
		// Colours are applied under DEAD mode; putting NORMAL back afterwards does not undo them,
		// so the checks below still expect DEAD values.
		UIColorController.UpdateLayoutColor(new[] { shadow.transform, ignored.transform, text.transform, slider.transform });
		UIColorController.SetColor(GameUIColorMode.NORMAL);

		Color main = UIColorController.GetRgbColor(UIColorController.DEAD_COLOR);
		// A ShadowColor tag takes the shadow colour, IgnoreChangeColor keeps the default white,
		// and untagged Text and Slider take the main colour.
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
		// Clearing saved data gives the unlock check a fresh state.
		SaveData.Instance.Delete();
		var dialog = EngineCollection.Inactive<DialogManager>("Dialog");
		var layer = new GameObject("Layer", typeof(CanvasGroup));
		// Background and dialog both point at one CanvasGroup, which is enough for the open and
		// close transitions to run.
		EngineCollection.Set(dialog, "bgObj", layer);
		EngineCollection.Set(dialog, "dialogObj", layer);
		// With auto-start off, activation does not open the dialog, so the only OPEN comes from
		// the explicit Open call.
		EngineCollection.Set(dialog, "isAutoStart", false);
		dialog.gameObject.SetActive(true);
		int opens = 0;
		DialogManagerCallback onDialog = (sender, type) => { if (type == DialogManagerCallbackType.OPEN) opens++; };
		dialog.RegisterDialogCallback(onDialog);
		dialog.RegisterDialogCallback(onDialog);
		dialog.Open();
		Assert.Equal(1, opens);
		// One unregister removes the callback completely even though it was registered twice, so
		// the second Open counts nothing.
		dialog.UnRegisterDialogCallback(onDialog);
		dialog.Open();
		Assert.Equal(1, opens);

		var unlock = EngineCollection.Inactive<UnlockCheckManager>("UnlockCheck");
		int checks = 0;
		UnlockCheckedCallback onChecked = () => checks++;
		unlock.RegisterUnlockCheckedCallback(onChecked);
		unlock.RegisterUnlockCheckedCallback(onChecked);
		// Activation runs the check, and the doubly registered callback is expected to fire once.
		unlock.gameObject.SetActive(true);
		Assert.Equal(1, checks);
	}

	[Fact]
	public void ADialogClosedWhileOpeningEndsClosedWithoutOpenedAndInputComesBack()
	{
		Runtime.Reset();
		var events = new GameObject("EventSystem", typeof(EventSystem), typeof(EventSystemManager)).GetComponent<EventSystem>();
		var dialog = EngineCollection.Inactive<DialogManager>("Dialog");
		var layer = new GameObject("Layer", typeof(CanvasGroup));
		EngineCollection.Set(dialog, "bgObj", layer);
		EngineCollection.Set(dialog, "dialogObj", layer);
		var seen = new System.Collections.Generic.List<DialogManagerCallbackType>();
		dialog.RegisterDialogCallback((sender, type) => seen.Add(type));
		// Auto-start is left at its default here, so activation begins opening the dialog; closing
		// it half a second later interrupts the opening.
		dialog.gameObject.SetActive(true);
		Runtime.Run(0.5f);
		dialog.OnDialogClose();
		Runtime.Run(3f);
		// OPENED must never be reported, and the EventSystem that was disabled while opening must
		// be enabled again.
		Assert.Equal(new[] { DialogManagerCallbackType.OPEN, DialogManagerCallbackType.CLOSED }, seen.ToArray());
		Assert.False(dialog.gameObject.activeSelf);
		Assert.True(events.enabled);
	}

	[Fact]
	public void DestroyedSendersAreSkippedWithoutLosingTheNextOne()
	{
		Runtime.Reset();
		var events = new GameObject("EventSystem", typeof(EventSystem), typeof(EventSystemManager)).GetComponent<EventSystem>();
		var sender = new GameObject("Sender");
		var gone = new GameObject("Gone");
		EventSystemManager.Add(gone);
		EventSystemManager.Add(sender);
		Object.Destroy(gone);
		// A step lets the destruction take effect, so the dead sender must be skipped rather than
		// keeping input blocked.
		Runtime.Step();
		EventSystemManager.Remove(sender);
		Assert.True(events.enabled);

		gone = new GameObject("Gone");
		EventSystemManager.Add(gone);
		EventSystemManager.Add(sender);
		Object.Destroy(gone);
		Runtime.Step();
		// Adding the same sender twice still needs only one Remove to re-enable input.
		EventSystemManager.Add(sender);
		EventSystemManager.Remove(sender);
		Assert.True(events.enabled);
	}

	[Fact]
	public void AButtonEnabledAgainGetsItsNormalColourBack()
	{
		Runtime.Reset();
		var go = new GameObject("Button", typeof(Image), typeof(Button), typeof(ButtonManager));
		var button = go.GetComponent<Button>();
		// The Graphic's current tint is private, so it is read by reflection; each Step lets the
		// button's transition apply.
		var tint = typeof(Graphic).GetField("m_Tint", BindingFlags.Instance | BindingFlags.NonPublic);
		Runtime.Step();
		button.interactable = false;
		Runtime.Step();
		Assert.Equal(button.colors.disabledColor, tint.GetValue(go.GetComponent<Image>()));
		button.interactable = true;
		Runtime.Step();
		Assert.Equal(button.colors.normalColor, tint.GetValue(go.GetComponent<Image>()));
	}

	[Fact]
	public void ALicenceEntryIsAsWideAsItsWiderText()
	{
		Runtime.Reset();
		var entry = new GameObject("LicenseItem", typeof(RectTransform), typeof(VerticalLayoutGroup));
		// The entry is inactive while the component and its text fields are set up, so its startup
		// code sees both texts.
		entry.SetActive(false);
		var item = entry.AddComponent<LicenseItem>();
		foreach (string field in new[] { "nameText", "bodyText" })
		{
			var text = new GameObject(field, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
			text.rectTransform.sizeDelta = new Vector2(400, 0);
			EngineCollection.Set(item, field, text);
		}
		item.gameObject.SetActive(true);
		Runtime.Step();
		// Both texts are 400 wide, so the entry is expected to match that width.
		Assert.Equal(400f, ((RectTransform)item.transform).sizeDelta.x);
	}

	[Fact]
	public void AScreenshotSaveLeavesNoRenderTargetActive()
	{
		Runtime.Reset();
		var capture = ScreenShotter.CreateCoroutine(true);
		// The capture coroutine is drained synchronously, with no frames in between.
		while (capture.MoveNext()) { }
		Assert.NotNull(ScreenShotter.Save());
		Assert.Null(RenderTexture.active);
	}
}
