/*
 * Adds callbacks on top of DialogFade. Listeners hear OPEN before a fade-in starts and OPENED
 * after it ends, OK or CANCEL from the buttons, and CLOSED after the fade-out, after which the
 * object deactivates itself. Enabling the object resets both layers to transparent and, with
 * isAutoStart set, opens the dialog at once.
 */
using System;
using System.Collections;
using UnityEngine;

public delegate void DialogManagerCallback(object sender, DialogManagerCallbackType type);

public enum DialogManagerCallbackType
{
	OK,
	CANCEL,
	CLOSED,
	OPEN,
	OPENED,
}

public class DialogManager : DialogFade
{
	/// <summary>ダイアログマネージャからのコールバック</summary>
	DialogManagerCallback onDialogCallback = null;
	/// <summary>OnEnable() で自動で表示を開始するか？</summary>
	[SerializeField]
	bool isAutoStart = true;

	protected virtual void OnEnable()
	{
		// OnEnable runs after Awake, so the cached CanvasGroups already exist; zeroing them makes
		// every show start from fully hidden.
		fgCanvasGrp.alpha = 0;
		bgCanvasGrp.alpha = 0;
		
		if (isAutoStart)
			Open();
	}

	/// <summary>
	/// ダイアログの「開く」コルーチンを開始する。
	/// 開始時にOPENコールバックを呼び出す。
	/// </summary>
	public override void Open()
	{
		if (onDialogCallback != null)
			onDialogCallback(this, DialogManagerCallbackType.OPEN);

		base.Open();
	}
	
	/// <summary>OKボタンが押されたとき</summary>
	public virtual void OnButtonOK()
	{
		// タップ音
		AudioManager.Instance.OnPlaySE("OK_Button");
		
		// The buttons only play a sound and notify; closing the dialog is left to whoever receives
		// the callback.
		if (onDialogCallback != null)
			onDialogCallback(this, DialogManagerCallbackType.OK);
	}
	
	/// <summary>キャンセルボタンが押されたとき</summary>
	public virtual void OnButtonCancel()
	{
		// タップ音
		AudioManager.Instance.OnPlaySE("OK_Button");
		
		if (onDialogCallback != null)
			onDialogCallback(this, DialogManagerCallbackType.CANCEL);
	}

	/// <summary>
	/// Dialogのフェードアウト終了時に呼ばれるべき関数
	/// </summary>
	public void OnDialogClose()
	{
		if (coroutine != null)
			StopCoroutine(coroutine);

		coroutine = StartCoroutine(OnDialogCloseCoroutine());
	}
	
	/// <summary>
	/// ダイアログのフェードインを行い、完了したらOPENEDコールバックを呼び出す
	/// </summary>
	public override IEnumerator OpenCoroutine()
	{
		if (D) Debug.Log("Called DialogManager.OpenCoroutine");
		
		yield return base.OpenCoroutine();
		
		if (onDialogCallback != null)
			onDialogCallback(this, DialogManagerCallbackType.OPENED);
	}
	
	/// <summary>
	/// ダイアログのフェードアウト終了時に呼ばれる
	/// </summary>
	public virtual IEnumerator OnDialogCloseCoroutine()
	{
		if (V) Debug.Log("Called DialogManager.OnDialogCloseCoroutine");

		yield return CloseCoroutine();

		if (onDialogCallback != null)
			onDialogCallback(this, DialogManagerCallbackType.CLOSED);

		// Deactivation comes after CLOSED, so the callback still fires. It also stops coroutines
		// on this object, and a later enable reopens the dialog when isAutoStart is set.
		gameObject.SetActive(false);
	}
	
	public void RegisterDialogCallback(DialogManagerCallback action)
	{
		if (V) Debug.Log("RegisterDialogCallback");

		if (onDialogCallback == null)
		{
			onDialogCallback += action;
			return;
		}
		
		// An equal delegate, meaning the same target and method, that is already in the invocation
		// list is not added again, so a repeated registration still fires only once.
		bool isFind = false;
		Delegate[] delegates = onDialogCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				if (D) Debug.Log("Warning : Exist callback");
				isFind = true;
				break;
			}
		}
		
		if (!isFind)
			onDialogCallback += action;
	}
	
	public void UnRegisterDialogCallback(DialogManagerCallback action)
	{
		if (onDialogCallback == null)
			return;

		Delegate[] delegates = onDialogCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				onDialogCallback -= action;
				if (D) Debug.Log("remove delegate.");
				break;
			}
		}
	}
}
