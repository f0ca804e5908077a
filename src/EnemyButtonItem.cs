/*
 * Drives one enemy button on the stage select screen. The creator passes in the id, sprite, tint
 * and the shared battle effect and lock dialog objects, then calls UpdateLayout, which fills the
 * name, lock markers, needed star count and earned stars from save data. The id equal to
 * StarCalc.MAX_ENEMY is laid out as a special ending item with no enemy image. Pressing the button
 * either plays the battle effect and loads the Battle scene for that enemy, or opens the lock
 * dialog. While enabled, the button also rewrites its localized name when the language changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ステージ選択画面の敵ボタンのスクリプト
/// </summary>
public class EnemyButtonItem : MonoBehaviour {

    [Header("Images")]
    [SerializeField] private Sprite starSprite;
    [SerializeField] private Sprite shadowStarSprite;

    [Header("Objects")]
    [SerializeField] private Image enemyImage;
    [SerializeField] private TextMultiLang enemyNameText;
    [SerializeField] private GameObject unlockObject;
    [SerializeField] private GameObject lockObject;
    /// <summary>
    /// Three star slots, filled left to right by UpdateLayout.
    /// </summary>
    [SerializeField] private Image[] starObjects = new Image[3];
    [SerializeField] private Text needStarText;

    private GameObject battleEffectObject;
    private GameObject lockDialogObject;

    private int enemyId;
    /// <summary>
    /// Set once enemyId equals StarCalc.MAX_ENEMY and never cleared; it selects the ending layout
    /// and the star-based unlock rule in OnButtonBattle.
    /// </summary>
    private bool isEndingItem;

    public void SetEnemyId(int id) {
        enemyId = id;
    }
    /// <summary>
    /// 敵の画像を登録する
    /// </summary>
    /// <param name="sp">Sp.</param>
    public void SetImage(Sprite sp) {
        enemyImage.sprite = sp;
    }
    /// <summary>
    /// 敵の色を登録する
    /// </summary>
    /// <param name="color">Color.</param>
    public void SetColor(Color color) {
        enemyImage.color = color;
    }

    /// <summary>
    /// LOCKを非アクティブ
    /// </summary>
    public void HideLockText() {
        lockObject.SetActive(false);
    }

    /// <summary>
    /// LOCKを非アクティブにしてUNLOCKをアクティブに
    /// </summary>
    public void ShowUnLockText() {
        lockObject.SetActive(false);
        unlockObject.SetActive(true);
    }

    /// <summary>
    /// バトルエフェクトを保持
    /// </summary>
    /// <param name="beo">Beo.</param>
    public void SetBattleEffectObject(GameObject beo) {
        battleEffectObject = beo;
    }

    /// <summary>
    /// LockDialogを保持
    /// </summary>
    /// <param name="ldo">Ldo.</param>
    public void SetLockDialogObject(GameObject ldo) {
        lockDialogObject = ldo;
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    public void UpdateLayout() {
        // 終端アイテム判定
        if (enemyId == StarCalc.MAX_ENEMY) {
            isEndingItem = true;
        }

        if (isEndingItem) {
            enemyNameText.text = LocalizeManager.GetText(1001 + enemyId);
            // 終端専用処理
            if (SaveData.Instance.main.GetBoolean("is_show_ending_dialog", false)) {
                // Once the ending dialog flag is saved, the ending item shows neither the UNLOCK
                // nor the LOCK marker; until then LOCK stays visible.
                unlockObject.SetActive(false);
                lockObject.SetActive(false);
            } else {
                unlockObject.SetActive(false);
                lockObject.SetActive(true);
            }
            enemyImage.gameObject.SetActive(false);
            needStarText.text = StarCalc.GetNeedStar(enemyId).ToString();
        } else {
            // Locked enemies hide their name behind question marks and show the total stars needed
            // to unlock them; their star sprites are left untouched.
            if (!SaveData.Instance.rush.IsUnlocked(enemyId)) {
                enemyNameText.text = "?????";
                needStarText.text = StarCalc.GetNeedStar(enemyId).ToString();
            } else {
                enemyNameText.text = LocalizeManager.GetText(1001 + enemyId);
                // All three slots start dark, so a redraw never keeps stars from an earlier state,
                // and a NONE rate leaves them dark.
                starObjects[0].sprite = shadowStarSprite;
                starObjects[1].sprite = shadowStarSprite;
                starObjects[2].sprite = shadowStarSprite;
                // 一回でも倒していれば星1つ目からアンロック
                if (SaveData.Instance.rush.IsDefeated(enemyId)) {
                    // 個数を取得して画像登録
                    switch (StarCalc.GetStar(enemyId)) {
                        case DefeatScoreRate.NONE:
                            break;
                        // The rate maps to lit stars: BAD lights one, NORMAL two, GOOD three. For
                        // example, an enemy beaten in 6 turns against limits of 5 and 7 gets
                        // NORMAL and two lit stars.
                        case DefeatScoreRate.BAD:
                            starObjects[0].sprite = starSprite;
                            starObjects[1].sprite = shadowStarSprite;
                            starObjects[2].sprite = shadowStarSprite;
                            break;
                        case DefeatScoreRate.NORMAL:
                            starObjects[0].sprite = starSprite;
                            starObjects[1].sprite = starSprite;
                            starObjects[2].sprite = shadowStarSprite;
                            break;
                        case DefeatScoreRate.GOOD:
                            starObjects[0].sprite = starSprite;
                            starObjects[1].sprite = starSprite;
                            starObjects[2].sprite = starSprite;
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// バトルボタンを押した時
    /// </summary>
    public void OnButtonBattle() {
        // Either condition starts the battle: an ending item whose total stars reach StarCalc's
        // need for MAX_ENEMY (18), or any item whose unlocked flag is saved.
        AudioManager.Instance.OnPlaySE("OK_Button");
        // アンロックされているかに応じて変更
        if ((isEndingItem && StarCalc.IsRequireStar(StarCalc.MAX_ENEMY)) || SaveData.Instance.rush.IsUnlocked(enemyId)) {
            // 初期化してから戦う
            BattleManager.Init();
            // The static enemyNumber is what the battle and StageClearManager read after the scene
            // loads.
            BaseEnemy.enemyNumber = enemyId;

            StartCoroutine(OnStartBattle());
        } else {
            // All buttons share one lock dialog, so it is told which enemy was tapped before it is
            // shown.
            LockDialogItem lockDialogItem = lockDialogObject.GetComponent<LockDialogItem>();

            // ダイアログ表示
            lockDialogItem.SetEnemyId(enemyId);
            lockDialogObject.SetActive(true);
            // Each tap that opens the dialog adds a registration; DialogCallback removes it when
            // OK is pressed.
            lockDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(DialogCallback);
        }
    }

    /// <summary>
    /// Only OK is handled: it unregisters this callback and then closes the dialog. Other callback
    /// types do nothing here.
    /// </summary>
    private void DialogCallback(object sender, DialogManagerCallbackType type) {
        switch (type) {
            case DialogManagerCallbackType.OK:
                ((DialogManager)sender).UnRegisterDialogCallback(DialogCallback);
                ((DialogManager)sender).OnDialogClose();
                break;
        }
    }

    /// <summary>
    /// バトルエフェクトの演出
    /// </summary>
    /// <returns>The start battle.</returns>
    private IEnumerator OnStartBattle() {
        BattleEffector beff = battleEffectObject.GetComponent<BattleEffector>();
        battleEffectObject.SetActive(true);
        
        // Saving happens only after the effect ends, immediately before the Battle scene replaces
        // the current one.
        yield return beff.OnEffect();
        SaveData.Instance.Save();
        SceneManager.LoadScene("Battle");
    }

    private void OnEnable() {
        SystemConfig.RegisterChangeLanguageCallback(OnUpdateLanguage);
        // Registers first, then refreshes once, so the text matches the current language even if
        // it changed while the button was disabled.
        OnUpdateLanguage();
    }

    private void OnDisable() {
        SystemConfig.UnRegisterChangeLanguageCallback(OnUpdateLanguage);
    }

    /// <summary>
    /// A lighter version of UpdateLayout used on language changes. It redoes the name and the
    /// ending-item state but leaves the stars, and the needed-star text of locked normal items, as
    /// they were.
    /// </summary>
    private void OnUpdateLanguage () {
        // 終端アイテム判定
        if (enemyId == StarCalc.MAX_ENEMY) {
            isEndingItem = true;
        }

        if (isEndingItem) {
            enemyNameText.text = LocalizeManager.GetText(1001 + enemyId);
            // 終端解放済み
            if (SaveData.Instance.main.GetBoolean("is_show_ending_dialog", false)) {
                unlockObject.SetActive(false);
                lockObject.SetActive(false);
            } else {
                unlockObject.SetActive(false);
                lockObject.SetActive(true);
            }
            enemyImage.gameObject.SetActive(false);
            needStarText.text = StarCalc.GetNeedStar(enemyId).ToString();
        } else {
            if (!SaveData.Instance.rush.IsUnlocked(enemyId)) {
                enemyNameText.text = "?????";
            } else {
                enemyNameText.text = LocalizeManager.GetText(1001 + enemyId);
            }
        }
    }
}
