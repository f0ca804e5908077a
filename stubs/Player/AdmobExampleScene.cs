// The AdmobExample scene, the game's screen for trying its ads, built as its scene file would hold
// it: the AdmobExample component, its loading canvas (a dialog whose cancel stops the wait), and a
// button for each of its four ad calls.
using UnityEngine;

static class AdmobExampleScene
{
	public static void Build()
	{
		var canvas = Common.Build();
		var example = Kit.Go("AdmobExample", canvas).AddComponent<AdmobExample>();

		Kit.Button("RewardButton", canvas, example, "OnButtonReward", "Reward");
		Kit.Button("Reward2Button", canvas, example, "OnButtonReward2", "Reward 2");
		Kit.Button("InterstitialButton", canvas, example, "OnButtonInterstitial", "Interstitial");
		Kit.Button("Interstitial2Button", canvas, example, "OnButtonInterstitial2", "Interstitial 2");

		var loading = Kit.Dialog<DialogManager>("AdLoadCanvas", canvas, 50);
		Kit.Label("Message", Kit.Body(loading), "Loading...");
		var layout = loading.transform.Find("MainDialog/ButtonLayout");
		Object.DestroyImmediate(layout.Find("OKButton").gameObject);
		Object.DestroyImmediate(layout.Find("CancelButton").gameObject);
		Kit.Button("CancelButton", layout.gameObject, example, "OnButtonAdsCancel", "Cancel");
		example.adLoadCanvas = loading.GetComponent<Canvas>();
	}
}
