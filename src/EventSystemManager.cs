/*
 * Turns the scene's EventSystem off while any registered sender holds a lock, and back on when the
 * last sender is removed. Senders are kept in a static list that is replaced each time a manager
 * wakes, so a new manager starts with no locks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[DefaultExecutionOrder(-100)]
public class EventSystemManager : MonoBehaviour
{
    // シングルトンじゃないです
    static List<System.Object> senderList = new List<System.Object>();
    /// <summary>
    /// Points to the most recently woken manager and is used only to read its V flag.
    /// </summary>
    public static EventSystemManager Instance { get; private set; }

    bool V = false;

    /// <summary>
    /// システム全体のEvent起動を停止します。
    /// </summary>

    static EventSystem eventSystem;

    void Awake()
    {
        Instance = this;

        // If no EventSystem exists, this stays null and Add and Remove only track senders.
        eventSystem = GameObject.FindObjectOfType<EventSystem>();
        senderList = new List<System.Object>();

        if (Instance.V) Logger.Log("[EventManager] Initialized.");
    }

    /// <summary>
    /// Addしたオブジェクトが全て無くなるとイベントを再起動
    /// </summary>
    /// <param name="sender"></param>
    public static void Add(System.Object sender)
    {
        // Entries equal to null are purged first, which for destroyed Unity objects includes their
        // overridden Equals. The i-- keeps the next entry from being skipped. A sender already in
        // the list is not added twice.
        for (int i = 0; senderList.Count > i; i++)
        {
            if (senderList[i].Equals(null))
            {
                senderList.RemoveAt(i);
                i--;
            }
            else if (senderList[i].Equals(sender))
            {
                if (Instance.V) Logger.Log("[EventManager] Already Add.");
                return;  //0.3.10で追加 (session119b : 落ちてたのはこれのせいかも)
            }
        }

        senderList.Add(sender);

        if (senderList.Count >= 1 && eventSystem != null)
        {
            // The Count test always passes after the Add above, so every Add disables the
            // EventSystem.
            eventSystem.enabled = false;
        }
    }

    /// <summary>
    /// Removes the first matching sender. The EventSystem is re-enabled once the list is empty,
    /// even if the sender was never added.
    /// </summary>
    public static void Remove(System.Object sender)
    {
        for (int i = 0; senderList.Count > i; i++)
        {
            if (senderList[i].Equals(null))
            {
                senderList.RemoveAt(i);
                i--;
            }
            else if (senderList[i].Equals(sender))
            {
                if (Instance.V) Logger.Log("[EventManager] < " + senderList.Count + " Remove>");
                senderList.RemoveAt(i);
                break;
            }
        }

        if (senderList.Count == 0 && eventSystem != null)
        {
            eventSystem.enabled = true;
        }
    }
}
