/*
 * Holds one font per MyTextLanguage value and hands them out through a static lookup on a
 * scene-found singleton that is kept across scene loads.
 */
using UnityEngine;
using System;

public class FontManager : MonoBehaviour
{
	/// <summary>
	/// Sized to the enum's member count and indexed by the enum's integer value, so the inspector
	/// order has to follow the enum.
	/// </summary>
	[SerializeField] private Font[] fonts = new Font[Enum.GetNames(typeof(MyTextLanguage)).Length];

	//================================================================================
	// シングルトン
	//--------------------------------------------------------------------------------
	private static FontManager _instance = null;
	public static FontManager Instance
	{
		get
		{
			if (_instance == null)
			{
				System.Type t = typeof(FontManager);

				// The first access searches the loaded scene for the component and marks its
				// object to persist.
				_instance = (FontManager)FindObjectOfType(t);

				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}
	//================================================================================

	//--------------------------------------------------------------------------------
	void Awake ()
	{
		if ((Instance != null) && (Instance != this))
		{
			Destroy(this);
		}
	}
	//--------------------------------------------------------------------------------
	void Start()
	{
		for(int i = 0; Instance.fonts.Length > i; i++)
		{
			// Point filtering keeps glyph textures unsmoothed when scaled.
			fonts[i].material.mainTexture.filterMode = FilterMode.Point;
		}
	}
	//--------------------------------------------------------------------------------

	/// <summary> 指定言語のフォントを返す </summary>
	public static Font GetFont(MyTextLanguage id)
	{
		return Instance.fonts[(int)id];
	}

}
