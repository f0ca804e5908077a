/*
 * Base for effect components that block input while an effect runs. Unless the inspector allows
 * input during processing, they register with EventSystemManager and remove themselves when the
 * effect ends. Finished-effect listeners are kept in an EventHandler delegate whose register and
 * unregister methods avoid duplicates. Disabling the component runs the release step.
 */
using UnityEngine;
using System;

/// <summary> エフェクトが出る共通基礎クラス </summary>
public class BaseEffector : MonoBehaviour
{
	[SerializeField] protected bool V;
	[SerializeField] protected bool D;

	/// <summary> アニメーション終了時に外部に通知するイベント </summary>
	public EventHandler OnFinishedEffect;

	/// <summary> アニメーション処理中に操作を許可するかどうか 登録後、BaseButtonYLクラスのボタンには反応しなくなる </summary>
	[Header("処理中に操作を許可するか")] [SerializeField] private bool isAllowOperateDuringProcess;

	protected virtual void Awake()
	{
	}

	/// <summary> EventSystemを無効化 </summary>
	protected virtual void SetDisableEventSystem()
	{
		if (V) { Debug.Log("Set DisableEventSystem"); }

		if (!isAllowOperateDuringProcess)
		{
			// Add and Remove are meant to pair up; OnDisable also calls Remove, so it can run for
			// an effector that never added itself.
			EventSystemManager.Add(this);
		}
	}

	/// <summary> EventSystemを有効化 </summary>
	protected virtual void SetEnableEventSystem()
	{
		if (V) { Debug.Log("Set Enable EventSystem"); }

		if (!isAllowOperateDuringProcess)
		{
			EventSystemManager.Remove(this);
		}
	}

	/// <summary> 非アクティブになったら念のため有効化しておく </summary>
	protected virtual void OnDisable()
	{
		// Covers effects cut off before they finish, so a deactivated effector still takes itself
		// out of EventSystemManager.
		SetEnableEventSystem();
	}

	/// <summary> 完了時のコールバックを登録 </summary>
	public virtual void RegisterCallBackFinishedEffect(EventHandler action)
	{
		if (OnFinishedEffect == null)
		{
			OnFinishedEffect += action;
		}
		else
		{
			bool flg = false;
			Delegate[] delegateArray = OnFinishedEffect.GetInvocationList();
			foreach (EventHandler d in delegateArray)
			{
				// The loop keeps going after a match, but the result is the same: the action is
				// added only when no entry equals it.
				if (d == action)
				{
					if (D) { Debug.Log("既に登録済み！"); }
					flg = true;
				}
			}
			if (!flg)
			{
				OnFinishedEffect += action;
			}
		}
	}

	/// <summary> 完了時のコールバックを解除 </summary>
	public virtual void UnRegisterCallBackFinishedEffect(EventHandler action)
	{
		if (OnFinishedEffect == null)
		{
			return;
		}

		Delegate[] delegateArray = OnFinishedEffect.GetInvocationList();
		foreach (EventHandler d in delegateArray)
		{
			if (d == action)
			{
				if (V) { Debug.Log("解除"); }
				// Drops a matching entry from the invocation list; the register guard keeps at
				// most one.
				OnFinishedEffect -= action;
				break;
			}
		}
	}
}
