// Stand-in for the share-sheet plug-in: instead of opening the device's share sheet, Share prints
// "share TEXT | URL | IMAGE" on the player's view.
using UnityEngine;

namespace SocialConnector
{
	public static class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			Runtime.Print("share " + text + " | " + url + " | " + textureUrl);
		}
	}
}
