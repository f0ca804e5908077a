/*
 * Announces unlocks one dialog at a time. OnEnable runs CheckUnlock, which shows at most one
 * unlock or ending dialog. When that dialog reports CLOSED, ReCheckUnlock waits for the unlock
 * dialog to be hidden and checks again, so pending unlocks follow one another. Once a check finds
 * nothing, the registered callback fires: at once if nothing was shown at enable, otherwise after
 * a save and a short real-time pause.
 */
using System.Collections;
using UnityEngine;

public class UnlockCheckManager : MonoBehaviour
{
    const bool V = false;
    const bool D = false;

    private GameObject endingDialogObject;
    [SerializeField] private GameObject unlockDialogObject;
    [SerializeField] private GameObject endingDialogObjectPrefab;

    private UnlockCheckedCallback onUnlockCheckedCallback;

    private void Awake()
    {
        if (endingDialogObjectPrefab != null)
        {
            // Spawned as a child once in Awake; CheckUnlock needs it whenever the ending can be
            // shown, and nothing else assigns it.
            endingDialogObject = Instantiate(endingDialogObjectPrefab, transform, false);
        }
    }

    private void OnEnable()
    {
        var isUnlocked = CheckUnlock();
        if (!isUnlocked)
        {
            if (onUnlockCheckedCallback != null)
                onUnlockCheckedCallback();
        }
    }

    /// <summary>
    /// Registered on each dialog as it is shown: OPENED plays the unlock sound, OK closes the
    /// sender, and CLOSED starts the next check.
    /// </summary>
    private void DialogCallback(System.Object sender, DialogManagerCallbackType type)
    {
        switch (type)
        {
            case DialogManagerCallbackType.OK:
                (sender as DialogManager).OnDialogClose();
                break;
            case DialogManagerCallbackType.OPENED:
                AudioManager.Instance.OnPlaySE("unlock");     //　解放SEを鳴らす
                break;
            case DialogManagerCallbackType.CLOSED:
                StartCoroutine(ReCheckUnlock());
                break;
            default:
                break;
        }
    }

    private IEnumerator Callback()
    {
        SaveData.Instance.Save();
        // This wait uses unscaled time, so the pause still ends when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.25f);

        if (onUnlockCheckedCallback != null)
            onUnlockCheckedCallback();
    }

    private IEnumerator ReCheckUnlock()
    {
        // Only the unlock dialog's own active flag is checked, so after the ending dialog closes
        // the wait passes at once.
        yield return new WaitUntil(() => { return !unlockDialogObject.activeSelf; });

        var isUnlocked = CheckUnlock();
        
        if (!isUnlocked)
        {
            yield return Callback();
        }

        yield break;
    }

    private bool CheckUnlock()
    {
        bool isUnlockedAny = false;

        //[ 敵キャラ機能解放 ]
        if (true)
        {
            bool isUnlocked;
            // Ids 1 to 5 are checked in order, stopping at the first newly earned one: if the
            // stars cover both 1 and 2, this check shows 1 and the recheck after it closes shows
            // 2.
            for (var enemyId = 1; enemyId < 6; ++enemyId)
            {
                isUnlocked = SaveData.Instance.rush.IsUnlocked(enemyId);
                
                if (isUnlocked == false)
                {
                    if (StarCalc.GetAllStarNum() >= StarCalc.GetNeedStar(enemyId))
                    {
                        unlockDialogObject.SetActive(true);
                        unlockDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(DialogCallback);
                        var dialogItem = unlockDialogObject.GetComponent<UnlockDialogItem>();
                        dialogItem.Init(enemyId);

                        // Marked at once so that the next check moves on; it reaches disk through
                        // the Save call in Callback.
                        SaveData.Instance.rush.SetUnlocked(enemyId, true);

                        isUnlockedAny = true;
                        break;
                    }
                }
            }
        }

        //[ エンディング解放 ]
        if ( !isUnlockedAny )
        {
            // The ending is considered only when no enemy unlocked on this pass and the stars
            // total exactly 18; the saved flag limits it to one showing.
            if (StarCalc.GetAllStarNum() == StarCalc.MAX_STAR)
            {
                bool isEndingUnlock = SaveData.Instance.main.GetBoolean("is_show_ending_dialog", false);
                if (isEndingUnlock == false)
                {
                    SaveData.Instance.main.SetBoolean("is_show_ending_dialog", true);
                    endingDialogObject.SetActive(true);
                    endingDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(DialogCallback);

                    isUnlockedAny = true;
                }
            }
        }

        return isUnlockedAny;
    }

    /// <summary>
    /// Adds the action only if no equal delegate (same target and method) is already in the
    /// invocation list, so registering it again still makes it fire once.
    /// </summary>
    public void RegisterUnlockCheckedCallback(UnlockCheckedCallback action)
    {
        if (onUnlockCheckedCallback == null)
        {
            onUnlockCheckedCallback += action;
            return;
        }

        bool found = false;
        var delegates = onUnlockCheckedCallback.GetInvocationList();
        foreach (UnlockCheckedCallback d in delegates)
        {
            if (d.Equals(action))
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            onUnlockCheckedCallback += action;
        }
    }

    public void UnRegisterUnlockCheckedCallback(UnlockCheckedCallback action)
    {
        if (onUnlockCheckedCallback == null)
        {
            return;
        }

        var delegates = onUnlockCheckedCallback.GetInvocationList();
        foreach (UnlockCheckedCallback d in delegates)
        {
            if (d.Equals(action))
            {
                onUnlockCheckedCallback -= action;
                break;
            }
        }
    }
}
