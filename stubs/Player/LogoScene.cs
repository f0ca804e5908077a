// The Logo scene, built as its scene file would hold it: BootStrap with VersionCheck, the boot
// effect (a dialog the boot opens and closes), the version dialog whose OK opens the store, and the
// shared objects.
using UnityEngine;

static class LogoScene
{
	public static void Build()
	{
		var canvas = Common.Build();

		var boot = Kit.Dialog<Hp1HeroDialogManager>("BootLogo", canvas, 10);
		Kit.Set(boot, "isAutoStart", false);
		Kit.Set(boot, "dialogButtonType", System.Enum.Parse(Kit.Get<object>(boot, "dialogButtonType").GetType(), "None"));
		Kit.Image("Logo", Kit.Body(boot));
		boot.transform.Find("MainDialog/ButtonLayout").gameObject.SetActive(false);

		var version = Kit.Dialog<DialogManager>("VersionDialog", canvas, 20);
		Kit.LangLabel("Message", Kit.Body(version), 20001);

		var strap = new GameObject("BootStrap").AddComponent<BootStrap>();
		Kit.Set(strap, "bootObj", boot.gameObject);
		strap.versionDialogObject = version.gameObject;
	}
}
