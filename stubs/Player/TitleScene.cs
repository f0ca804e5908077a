// The Title scene, built as its scene file would hold it.
using UnityEngine;

static class TitleScene
{
	public static void Build()
	{
		var canvas = Common.Build();
	}
}
