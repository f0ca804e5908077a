/*
 * Holds a global interface colour mode, maps it to a main colour and a shadow colour, and tints UI
 * elements with them. SetColor changes the mode and notifies registered listeners, which then
 * re-read the colours through GetCurrentRgbColor or UpdateLayoutColor. Colours are kept as packed
 * hex numbers and unpacked into Unity Color values by GetRgbColor.
 */
using UnityEngine;

public enum GameUIColorMode
{
	NORMAL,
	DEAD,
	CLEAR,
}

/// <summary>画面色切替のコールバック</summary>
public delegate void UIChangedColorCallback();

/// <summary>UI の色を変更する</summary>
public static class UIColorController
{
	public const uint NORMAL_COLOR = 0xFF8200U; // 色コード (RGB) FF8200
	public const uint DEAD_COLOR = 0xFF3232U;   // 色コード (RGB) FF3232
	public const uint CLEAR_COLOR = 0xFFFFFFU;  // 色コード (RGB) FFFFFF
	
	public const uint NORMAL_SHADOW_COLOR = 0x6B3700U; // 色コード (RGB) 6B3700
	public const uint DEAD_SHADOW_COLOR = 0x6B3232U;   // 色コード (RGB) 6B3232
	public const uint CLEAR_SHADOW_COLOR = 0x6B6B6BU;  // 色コード (RGB) 6B6B6B
	
	
	/// <summary>現在の色モード</summary>
	private static GameUIColorMode currentColorMode;

	/// <summary>画面色切替のコールバック</summary>
	private static UIChangedColorCallback uiChangedColorCallback;

	private static bool D = false;

	public static void SetColor(GameUIColorMode colorMode)
	{
		if (D) Debug.Log("UIColorController.SetColor");
		// The mode starts as NORMAL, the enum's default, and listeners fire only on a real change,
		// so SetColor(NORMAL) at startup notifies no one.
		if (currentColorMode != colorMode)
		{
			currentColorMode = colorMode;
			if (uiChangedColorCallback != null)
			{
				uiChangedColorCallback();
			}
		}
	}
	
	/// <summary>現在の環境にて、Unity 上で表示する色を選出する。</summary>
	public static Color GetCurrentRgbColor()
	{
		// Any mode other than DEAD or CLEAR falls through to the normal colour.
		switch (currentColorMode)
		{
			case GameUIColorMode.DEAD:
				return GetRgbColor(DEAD_COLOR);
			case GameUIColorMode.CLEAR:
				return GetRgbColor(CLEAR_COLOR);
			default:
				return GetRgbColor(NORMAL_COLOR);
		}
	}
	
	/// <summary>現在の環境にて、Unity 上で表示する影の色を選出する。</summary>
	public static Color GetCurrentShadowRgbColor()
	{
		switch (currentColorMode)
		{
			case GameUIColorMode.DEAD:
				return GetRgbColor(DEAD_SHADOW_COLOR);
			case GameUIColorMode.CLEAR:
				return GetRgbColor(CLEAR_SHADOW_COLOR);
			default:
				return GetRgbColor(NORMAL_SHADOW_COLOR);
		}
	}
	
	/// <summary>
	///	色番号から、色情報を出力している（RGBA)
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	public static Color GetRgbColor(uint color)
	{
		float r, g, b, a;
		// Each 0–255 channel is scaled into Unity's 0–1 range.
		const float RGB = 1f / 255f;

		// Values above 0xFFFFFF are read as ARGB with the alpha in the top byte: 0x80FF0000 gives
		// a≈0.5, r=1, g=b=0. Anything else is treated as opaque RGB, so a zero alpha byte cannot
		// be expressed.
		if (color > 0xFFFFFFU)
		{
			//  ARGB として、１色ごとにfloat型を代入しています。
			a = ((color >> 24) & 0xFFU) * RGB;
			r = ((color >> 16) & 0xFFU) * RGB;
			g = ((color >> 8) & 0xFFU) * RGB;
			b = ((color & 0xFFU) * RGB);
		}
		else
		{
			//  RGB として、１色ごとにfloat型を代入し、アルファは1にしています。
			r = ((color >> 16) & 0xFFU) * RGB;
			g = ((color >> 8) & 0xFFU) * RGB;
			b = ((color & 0xFFU) * RGB);
			a = 1;
		}

		return new Color(r, g, b, a);
	}
	
	/// <summary>
	///	色入替Unity用
	/// </summary>
	/// <param name="childs">画像等を持つレイアウトデータ</param>
	public static void UpdateLayoutColor(Transform[] childs)
	{
		//  移植時　Unity用処理
		var rgbColor = GetCurrentRgbColor();
		var shadowRgbColor = GetCurrentShadowRgbColor();
		
		//  背景色を変更
		foreach (var child in childs)
		{
			//  画面色替除外
			if(child.tag.Equals("IgnoreChangeColor"))
			continue;
			
			//Image
			{
				//  画像等を持つレイアウトデータの画像色変更
				//  影色変更
				var targetImage = child.GetComponent<UnityEngine.UI.Image>();
				// Image, Text and Slider are handled independently, so an element carrying several
				// of them has each one tinted. Elements tagged IgnoreChangeColor are passed over,
				// and ShadowColor ones get the shadow colour.
				if (targetImage != null)
				{
					targetImage.color = child.tag.Equals("ShadowColor") ? shadowRgbColor : rgbColor;
				}
			}

			//Text
			var targetText = child.GetComponent<UnityEngine.UI.Text>();
			if (targetText != null)
			{
				targetText.color = child.tag.Equals("ShadowColor") ? shadowRgbColor : rgbColor;
			}

			//Slider
			var targetSlider = child.GetComponent<UnityEngine.UI.Slider>();
			if (targetSlider != null)
			{
				// ColorBlock is a struct, so the copy is edited and then written back; its fields
				// cannot be changed in place through the colors property.
				var color = targetSlider.colors;
				color.normalColor = child.tag.Equals("ShadowColor") ? shadowRgbColor : rgbColor;
				color.highlightedColor = child.tag.Equals("ShadowColor") ? shadowRgbColor : rgbColor;
				color.pressedColor = child.tag.Equals("ShadowColor") ? shadowRgbColor : rgbColor;
				targetSlider.colors = color;
			}
		}
	}
	
	/// <summary>
	/// Single-element variant: it has no shadow-tag handling, visits no children, and stops at the
	/// first component it finds, checking Image before Text.
	/// </summary>
	public static void UpdateLayoutColor(Transform obj)
	{
		//  移植時　Unity用処理
		var rgbColor = GetCurrentRgbColor();
		
		//  画面色替除外
		if(obj.tag.Equals("IgnoreChangeColor"))
			return;
		
		//Image
		{
			//  画像等を持つレイアウトデータの画像色変更
			var targetImage = obj.GetComponent<UnityEngine.UI.Image>();
			if (targetImage != null)
			{
				targetImage.color = rgbColor;
				return;
			}
		}

		//Text
		var targetText = obj.GetComponent<UnityEngine.UI.Text>();
		if (targetText != null)
		{
			targetText.color = rgbColor;
			return;
		}
	}

	/// <summary>
	/// <para>画面の色に更新があった時、呼び出すコールバックを登録する。</para>
	/// </summary>
	/// <param name="action"></param>
	public static void RegisterChangedColorCallback(UIChangedColorCallback action)
	{
		// Duplicates, judged by delegate equality against the invocation list, are ignored, so a
		// listener registered twice runs once per change.
		if (uiChangedColorCallback == null)
		{
			uiChangedColorCallback += action;
			return;
		}
		
		bool isFind = false;
		System.Delegate[] delegates = uiChangedColorCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				if (D) Debug.Log("Warning : Exist callback");
				isFind = true;
				break;
			}
		}
		
		if (!isFind)
			uiChangedColorCallback += action;
	}

	/// <summary>
	/// 画面の色が変更した際に、通達を受けるコールバックを偕除する。
	/// </summary>
	/// <param name="action"></param>
	public static void UnRegisterChangedColorCallback(UIChangedColorCallback action)
	{
		if (uiChangedColorCallback == null)
			return;

		// Removes one occurrence, and only when the delegate is already registered; an unknown
		// delegate leaves the list unchanged.
		System.Delegate[] delegates = uiChangedColorCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				uiChangedColorCallback -= action;
				if (D) Debug.Log("remove delegate.");
				break;
			}
		}
	}
}
