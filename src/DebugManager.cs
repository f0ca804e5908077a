using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugManager : MonoBehaviour {
	[SerializeField]
	private GameObject item;
	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	private Button forceButton;
	[SerializeField]
	private Sprite[] enemyTextures = new Sprite[6];

    public static bool isReqSceneReload = false;     //BattleSceneの無敵時間表示のための、同一シーンreload

    void Awake(){}

	private void OnDialogCallback(object sender, DialogManagerCallbackType type){}
	public void OnButtonFullReset(){}

}
