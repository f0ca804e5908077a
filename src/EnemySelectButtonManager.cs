/*
 * Builds the stage select list. Awake creates one shared battle effect and one shared lock dialog
 * on the BaseCanvas, then one EnemyButtonItem in the scroll view for each id from 0 to 5 (MAX_STAR
 * / 3 = 6). Each button gets its sprite, tint, id and the shared objects before UpdateLayout is
 * called. A seventh button, the ending item, is appended only after enemy DERM_ID has been
 * defeated.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [SerializeField] の画像と [SerializeField] のプレハブからInstantiateして画面に配置する敵ボタンのスクリプト
/// </summary>
public class EnemySelectButtonManager : MonoBehaviour {
    public const int DERM_ID = 5;
    [SerializeField] private GameObject enemyPanelPrefab;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private GameObject battleEffectPrefab;
    [SerializeField] private GameObject lockDialogPrefab;

    [SerializeField] private Sprite[] enemyTextures = new Sprite[StarCalc.MAX_STAR/3];
    [SerializeField] private Sprite[] enemyShadowTextures = new Sprite[StarCalc.MAX_STAR/3];

    /// <summary>
    /// Holds one slot more than the texture arrays, for the ending item at index MAX_STAR / 3.
    /// </summary>
    private GameObject[] enemyObj = new GameObject[StarCalc.MAX_STAR/3+1];
    private GameObject battleEffectObject;
    private GameObject lockDialogObject;

    /// <summary>
    /// Dark grey tint applied to the shadow sprite of locked enemies.
    /// </summary>
    private Color shadowColor = new Color(40f / 255f, 40f / 255f, 40f / 255f, 1);
    private Color whiteColor = new Color(1, 1, 1, 1);

    private void Awake() {
        if (battleEffectPrefab != null && battleEffectObject == null) {
            battleEffectObject = Instantiate(battleEffectPrefab, GameObject.Find("BaseCanvas").transform, false);
        }
        if (lockDialogPrefab != null && lockDialogObject == null) {
            lockDialogObject = Instantiate(lockDialogPrefab, GameObject.Find("BaseCanvas").transform, false);
        }
        int i;
        for(i = 0; i < StarCalc.MAX_STAR / 3; i++) {
                int id = i;
                enemyObj[i] = Instantiate(enemyPanelPrefab, scrollRect.content.transform);
                EnemyButtonItem eba = enemyObj[i].GetComponent<EnemyButtonItem>();
                bool isUnLock = SaveData.Instance.rush.IsUnlocked(id);
                // Unlocked enemies get their normal sprite untinted plus the UNLOCK marker; locked
                // ones get the shadow sprite darkened.
                if (isUnLock) {
                    eba.SetImage(enemyTextures[i]);
                    eba.SetColor(whiteColor);
                    eba.ShowUnLockText();
                } else {
                    eba.SetImage(enemyShadowTextures[i]);
                    eba.SetColor(shadowColor);
                }
                eba.SetEnemyId(id);
                eba.SetLockDialogObject(lockDialogObject);
                eba.SetBattleEffectObject(battleEffectObject);
                // 表示の更新
                eba.UpdateLayout();
        }
        bool isEnd = SaveData.Instance.rush.IsDefeated(DERM_ID);
        if (isEnd) {
            // デルムを倒していたら追加表示
            i = StarCalc.MAX_STAR / 3;
            // The extra button uses index and id 6, which equals StarCalc.MAX_ENEMY, so
            // EnemyButtonItem treats it as the ending item; it reuses the last enemy texture at
            // index 5.
            enemyObj[i] = Instantiate(enemyPanelPrefab, scrollRect.content.transform);
            EnemyButtonItem eba = enemyObj[i].GetComponent<EnemyButtonItem>();
            eba.SetImage(enemyTextures[i - 1]);
            eba.SetColor(whiteColor);
            eba.ShowUnLockText();
            eba.SetEnemyId(i);
            eba.SetLockDialogObject(lockDialogObject);
            eba.SetBattleEffectObject(battleEffectObject);
            eba.UpdateLayout();
        }
    }

    private void Start () {
	
	}
	
	private void Update () {
	
	}
}
