/*
 * Spawns DamageNeedle children under this transform in batches. After an initial wait of
 * firstDelayTime, FixedUpdate instantiates createUnit copies of needleChild every createDelayTime
 * seconds until maxChild have been made. Each child gets a random sector index 0–7 as directionOpt
 * that differs from the last two sectors handed out. OnEnable resets the first-delay flag and the
 * child count.
 */
using UnityEngine;

public class DamageNeedleParent : MonoBehaviour
{
    // 子の遅延準備時間
    [SerializeField] [Header("初期遅延時間")]
    private float firstDelayTime = 0.15f;

    // 子の再生成時間
    [SerializeField] [Header("1回ごとの生成遅延時間")]
    private float createDelayTime = 0.2f;

    // 生成個数
    [SerializeField] [Header("1回ごとの生成量")]
    private int createUnit = 3;

    [SerializeField] [Header("子の最大生成数")]
    private int maxChild = 30;

    // 子供
    [SerializeField]
    private GameObject needleChild;

    // 定期実行に必要な変数
    private float elapsedTime;
    private bool fixedStart;

    // 方向用
    private int childDir;
    /// <summary>
    /// Last two sectors handed out, newest first. Both start at zero, so sector 0 is excluded from
    /// the first pick, and each pick always has six of eight sectors available.
    /// </summary>
    private int[] oldChildDirs = new int[2];
    private GameObject childNeedleObj;
    private int childDirsLength;

    // 1回目は素早く
    private bool isPassFirstDelayTime;
    private float createdChildCount = 0f;

    private void OnEnable()
    {
        isPassFirstDelayTime = false;
        fixedStart = true;
        createdChildCount = 0f;

        childDirsLength = oldChildDirs.Length;
    }

    private void OnDisable()
    {
        fixedStart = false;
    }

    private void FixedUpdate()
    {
        if (createdChildCount >= maxChild)
        {
            return;
        }

        elapsedTime += Time.fixedDeltaTime;

        // Waits until elapsedTime passes firstDelayTime.
        if (!isPassFirstDelayTime && firstDelayTime >= elapsedTime)
        {
            return;
        }

        // The timer is reset once after the initial delay, so the first batch comes a further
        // createDelayTime later.
        if (!isPassFirstDelayTime)
        {
            isPassFirstDelayTime = true;
            elapsedTime = 0f;
        }

        if (elapsedTime >= createDelayTime)
        {
            bool exec = false;

            // The cap is checked only before a batch, so a whole batch of createUnit is always
            // made; with createUnit 3 and maxChild 30, exactly ten batches run.
            for (int i = 0; createUnit > i; i++)
            {
                do
                {
                    // The integer Random.Range gives 0..7; the loop retries until the value
                    // matches neither remembered sector.
                    childDir = Random.Range(0, 8);
                    exec = true;

                    for (int j = 0; childDirsLength > j; j++)
                    {
                        if (childDir == oldChildDirs[j])
                        {
                            exec = false;
                            break;
                        }
                    }
                } while (!exec);
                oldChildDirs[1] = oldChildDirs[0];
                oldChildDirs[0] = childDir;

                childNeedleObj = Instantiate(needleChild, transform);
                // This must be set before the child becomes active, because DamageNeedle.OnEnable
                // reads it. That works only if needleChild is inactive, so the clone does not
                // enable inside Instantiate.
                childNeedleObj.GetComponent<DamageNeedle>().directionOpt = childDir;
                childNeedleObj.SetActive(true);

                elapsedTime = 0f;

                createdChildCount += 1f;
            }
        }
    }
}
