// The AdmobExample scene, built as its scene file would hold it.
using UnityEngine;

static class AdmobExampleScene
{
	public static void Build()
	{
		var canvas = Common.Build();
	}
}
