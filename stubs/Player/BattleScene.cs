// The Battle scene, built as its scene file would hold it.
using UnityEngine;

static class BattleScene
{
	public static void Build()
	{
		var canvas = Common.Build();
	}
}
