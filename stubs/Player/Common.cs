// The objects every scene holds, as the scene files would: the managers that live across scenes
// (the first of each stays, later copies remove themselves), the scene's EventSystem with its
// EventSystemManager, the main camera and the base canvas.
using UnityEngine;
using UnityEngine.EventSystems;

static class Common
{
	/// <summary>Builds the shared objects and returns the scene's base canvas.</summary>
	public static GameObject Build(string canvasName = "BaseCanvas")
	{
		var time = new GameObject("TimeManager");
		time.AddComponent<TimeManager>();

		var param = new GameObject("BaseParam");
		Kit.Set(param.AddComponent<BaseParam>(), "baseCsv", Kit.Data("Data/BaseParam.csv"));

		var text = new GameObject("BaseText");
		text.AddComponent<BaseText>().csvText = Kit.Data("Data/BaseText.csv");

		var audio = new GameObject("AudioManager");
		Kit.Set(audio.AddComponent<AudioManager>(), "csvTextAsset", Kit.Data("Data/SE.csv"));

		var fonts = new GameObject("FontManager");
		Kit.Set(fonts.AddComponent<FontManager>(), "fonts", new[]
		{
			new Font("Japanese"), new Font("English"), new Font("SimplifiedChinese"), new Font("TraditionalChinese"),
		});

		new GameObject("AdmobManager").AddComponent<AdmobManager>();

		var events = new GameObject("EventSystem");
		events.AddComponent<EventSystem>();
		events.AddComponent<EventSystemManager>();

		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);

		var canvas = Kit.Go(canvasName, (Transform)null, typeof(Canvas));
		Kit.Place(canvas, Screen.width, Screen.height);
		return canvas;
	}
}
