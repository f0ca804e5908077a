/*
 * Shows why an enemy is still locked: the star requirement when total stars fall short, otherwise
 * the defeat requirement when the previous enemy is still unbeaten.
 */
using UnityEngine;
using UnityEngine.UI;

// 条件が揃っていないエネミーダイアログ
public class LockDialogItem : MonoBehaviour
{
    private int _enemyId;
    private int _needStar;

    [SerializeField] Text needStarText; // 必要の星の個数
    [SerializeField] GameObject needStarObj;

    [SerializeField] GameObject needDefeatObj;

    public void SetEnemyId(int enemyId)
    {
        _enemyId = enemyId;
        _needStar = StarCalc.GetNeedStar(_enemyId);

        // With 4 stars against a need of 6, the star panel shows 6; if neither case holds, both
        // objects keep their previous state.
        if (StarCalc.GetAllStarNum() < _needStar)
        {
            needDefeatObj.SetActive(false);
            needStarObj.SetActive(true);
            needStarText.text = _needStar.ToString();

        }
        else if (enemyId >= 1 && !SaveData.Instance.rush.IsDefeated(_enemyId - 1))
        {
            needDefeatObj.SetActive(true);
            needStarObj.SetActive(false);
        }
    }
}
