/*
 * Builds the effect components by hand on bare GameObjects, advances the clock with Runtime.Run,
 * and checks each visible result: animator time, sprite frames, camera rect, child lookup, panel
 * opening, dialog fades and scrolling. Each test calls Runtime.Reset first. Components that read
 * serialized fields are made on an inactive object and wired before activation wakes them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The effect and helper components that no scene places, each doing its work on its own objects.</summary>
[Collection("Engine")]
public class EffectsTests
{
	static RectTransform Rect(string name, Transform parent, float width, float height)
	{
		var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		rt.SetParent(parent, false);
		rt.sizeDelta = new Vector2(width, height);
		return rt;
	}

	[Fact]
	public void AnimatorTimeRunsTheAnimatorInUnscaledTime()
	{
		Runtime.Reset();
		var animator = new GameObject("Star", typeof(Animator), typeof(AnimatorTime)).GetComponent<Animator>();
		Runtime.Step();
		// With time scale 0, scaled time stands still, so the animator advances only if
		// AnimatorTime drives it in unscaled time. The finally restores 1 for later tests.
		Time.timeScale = 0f;
		try
		{
			animator.Play("GetStar", 0, 0f);
			Runtime.Run(1f);
			Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.95f, 1.05f);
		}
		finally { Time.timeScale = 1f; }
	}

	[Fact]
	public void SpriteAnimationStepsThroughItsSprites()
	{
		Runtime.Reset();
		var go = new GameObject("Effect", typeof(SpriteRenderer), typeof(SpriteAnimation));
		var sprites = new[] { Sprite.Create("a"), Sprite.Create("b"), Sprite.Create("c") };
		go.GetComponent<SpriteAnimation>().SetSprite(sprites);
		Runtime.Run(0.45f);
		Assert.Same(sprites[2], go.GetComponent<SpriteRenderer>().sprite);

		var image = new GameObject("ImageEffect", typeof(Image), typeof(SpriteAnimation));
		// isImage is set before SetSprite so the sprites go to the Image, which shows the first
		// frame before any time passes.
		image.GetComponent<SpriteAnimation>().isImage = true;
		image.GetComponent<SpriteAnimation>().SetSprite(sprites);
		Assert.Same(sprites[0], image.GetComponent<Image>().sprite);
	}

	[Fact]
	public void StableAspectLetterboxesTheCameraToItsResolution()
	{
		Runtime.Reset();
		var cam = new GameObject("Main Camera", typeof(Camera), typeof(StableAspect)).GetComponent<Camera>();
		Assert.Equal(135f, cam.orthographicSize);
		// Worked: 960 × 480 / 540 ≈ 853.33, and 270 / 853.33 ≈ 0.3164 is the height. That puts y
		// at (1 − 0.3164) / 2 ≈ 0.3418 with full width. orthographicSize 135 is half of 270.
		float h = 270f / (960f * 480f / 540f);
		Assert.Equal(new[] { 0f, (1 - h) / 2, 1f, h }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height });
	}

	[Fact]
	public void GetComponentsInChildrenWithoutSelfLeavesOutTheObjectItself()
	{
		Runtime.Reset();
		var parent = new GameObject("Parent", typeof(Image));
		var child = new GameObject("Child", typeof(Image));
		child.transform.SetParent(parent.transform, false);
		Assert.Equal(new[] { child.GetComponent<Image>() }, parent.transform.GetComponentsInChildrenWithoutSelf<Image>());
	}

	[Fact]
	public void ExpendEffectorOpensFromTheMiddleAndThenShowsTheContent()
	{
		Runtime.Reset();
		var events = new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem), typeof(EventSystemManager))
			.GetComponent<UnityEngine.EventSystems.EventSystem>();
		var screen = Rect("Screen", null, 540, 960);
		var panel = Rect("Panel", screen, 0, 0);
		panel.anchorMin = Vector2.zero;
		panel.anchorMax = Vector2.one;
		panel.gameObject.SetActive(false);
		// The panel stays inactive while the effector's fields are set, so its parts are in place
		// when SetActive(true) wakes it.
		var effector = panel.gameObject.AddComponent<ExpendEffector>();
		effector.titleText = Rect("Title", panel, 0, 0).gameObject;
		effector.content = Rect("Content", panel, 0, 0).gameObject;
		effector.buttonLayout = Rect("Buttons", panel, 0, 0).gameObject;
		bool finished = false;
		effector.RegisterCallBackFinishedEffect((s, e) => finished = true);
		panel.gameObject.SetActive(true);

		Runtime.Run(0.1f);
		// Partway through, the stretched panel is between empty and its full 960 height. Its
		// content is still hidden and the EventSystem is off, so taps can't reach it during the
		// effect.
		Assert.InRange(panel.rect.height, 300f, 700f);
		Assert.False(effector.content.activeSelf);
		Assert.False(events.enabled);
		Runtime.Run(1f);
		Assert.True(finished && effector.IsFinishedEffect());
		Assert.Equal(960f, panel.rect.height);
		Assert.True(effector.content.activeSelf && effector.buttonLayout.activeSelf && effector.titleText.activeSelf);
		Assert.True(events.enabled);
	}

	[Fact]
	public void ParallelFadesFinishTheTwoLayersTogether()
	{
		Runtime.Reset();
		new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem), typeof(EventSystemManager));
		var bg = new GameObject("Background", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		var fg = new GameObject("MainDialog", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		var fade = EngineCollection.Inactive<DialogFade>("Dialog");
		EngineCollection.Set(fade, "bgObj", bg.gameObject);
		EngineCollection.Set(fade, "dialogObj", fg.gameObject);
		EngineCollection.Set(fade, "mode", DialogFadeMode.ParallelBottomSync);
		EngineCollection.Set(fade, "bgFadeTime", 2f);
		fade.gameObject.SetActive(true);
		bg.alpha = fg.alpha = 0;

		fade.Open();
		// With bgFadeTime 2, the background is about half in at 1 s while the dialog has not
		// begun. At 1.5 s the dialog is half in, and both reach 1 together after 2.1 s.
		Runtime.Run(1f);
		Assert.InRange(bg.alpha, 0.45f, 0.55f);
		Assert.Equal(0f, fg.alpha);
		Runtime.Run(0.5f);
		Assert.InRange(bg.alpha, 0.7f, 0.8f);
		Assert.InRange(fg.alpha, 0.45f, 0.55f);
		Runtime.Run(0.6f);
		Assert.Equal(new[] { 1f, 1f }, new[] { bg.alpha, fg.alpha });

		EngineCollection.Set(fade, "mode", DialogFadeMode.ParallelTopSync);
		// Close runs with ParallelTopSync: after 1 s the background is half out while the dialog
		// is still fully shown.
		fade.Close();
		Runtime.Run(1f);
		Assert.InRange(bg.alpha, 0.45f, 0.55f);
		Assert.Equal(1f, fg.alpha);
	}

	[Fact]
	public void ScrollRectControllerScrollsTheTargetToTheMiddle()
	{
		Runtime.Reset();
		var view = Rect("View", null, 400, 300);
		var scroll = view.gameObject.AddComponent<ScrollRect>();
		scroll.content = Rect("Content", view, 400, 1000);
		scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
		for (int i = 0; i < 10; i++) Rect("Item" + i, scroll.content, 400, 100);
		scroll.verticalNormalizedPosition = 1f;
		var controller = EngineCollection.Inactive<ScrollRectController>("Controller");
		controller.ScoreObj = view.gameObject;
		controller.gameObject.SetActive(true);

		// While the scroll to item 5 runs, vertical dragging is off. After it ends, the position
		// rests at 0.6 and dragging is back on.
		controller.OnStartScroll(5);
		Runtime.Run(0.5f);
		Assert.False(scroll.vertical);
		Runtime.Run(0.6f);
		Assert.InRange(scroll.verticalNormalizedPosition, 0.599f, 0.601f);
		Assert.True(scroll.vertical);
	}
}
