/*
 * Fills the unlock announcement with the enemy's sprite, chosen from a sprite atlas by enemy id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UnlockDialogItem : MonoBehaviour
{
    private const int SKIP_ENEMY_IMAGE = 7;
    [SerializeField] public SpriteAtlas atlas;
    [SerializeField] Image image;
    [SerializeField] Text messageText;

    private int enemyId;

    public void Init(int id)
    {
        SetEnemyId(id);
        SetSprite();
    }

    private void SetEnemyId(int id)
    {
        enemyId = id;
    }

    public int GetEnemyId()
    {
        return enemyId;
    }

    private void SetSprite()
    {
        int enemyImageNum;       
        if (enemyId >= 1)
        {
            // Atlas images step by seven per enemy: id 3 gives (3 - 1) * 7 = 14, so enemy_14; an
            // id of 0 or below falls back to enemy_35.
            enemyImageNum = (enemyId - 1) * SKIP_ENEMY_IMAGE;
        }
        else
        {
            enemyImageNum = 5 * SKIP_ENEMY_IMAGE;
        }
        image.sprite = atlas.GetSprite("enemy_" + enemyImageNum);
    }
}
