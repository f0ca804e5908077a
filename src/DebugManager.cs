/*
 * Builds a debug dialog holding one DebugEnemyButtonItem row per sprite in enemyTextures, with
 * each row's enemy id equal to its array index. OK and Cancel both just close the dialog. The full
 * reset deletes and re-saves the data and restarts play-time counting without changing scene.
 */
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

    void Awake(){
		// The row count follows the array length set in the inspector, not the initial six.
		for(int i = 0; i < enemyTextures.Length; i++) {
			GameObject obj = Instantiate(item, scrollRect.content.transform);
			DebugEnemyButtonItem debi = obj.GetComponent<DebugEnemyButtonItem>();
			debi.SetImage(enemyTextures[i]);
			debi.SetColor(Color.white);
			debi.SetEnemyId(i);
		}
		GetComponent<DialogManager>().RegisterDialogCallback(OnDialogCallback);
	}

	private void OnDialogCallback(object sender, DialogManagerCallbackType type){
		switch (type) {
		case DialogManagerCallbackType.OK:
		case DialogManagerCallbackType.CANCEL:
			((DialogManager)sender).OnDialogClose();
			break;
		}
	}
	public void OnButtonFullReset(){
		SaveData.Instance.Delete();
		SaveData.Instance.Save();
		SaveData.Instance.main.StartCountPlayTime();
	}

}
