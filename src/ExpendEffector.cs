/*
 * Opens and closes a panel by animating the vertical offsets of its RectTransform in 13 realtime
 * steps, with input blocked while it runs. The open effect first collapses the panel to a strip
 * set 270 units in from the bottom and top. It then expands back to the offsets the panel had when
 * the call began, showing the title from step 5 and the content and buttons only after
 * OnFinishedEffect. The close effect starts from zero offsets and shrinks back to the 270 inset,
 * hiding the title at step 7. Start runs the open effect once, and isFinished reports whether an
 * open has completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全画面表示アニメーション
/// </summary>
public class ExpendEffector : BaseEffector {
	/// <summary>
	/// タイトルテキストゲームオブジェクト
	/// </summary>
	public GameObject titleText;
	/// <summary>
	/// コンテンツオブジェクト
	/// </summary>
	public GameObject content;
	/// <summary>
	/// ボタンレイアウトオブジェクト
	/// </summary>
	public GameObject buttonLayout;
	/// <summary>
	/// 最大表示状態になるまでの時間[秒]
	/// </summary>
	public float effectTime = 0.5f;
	/// <summary>
	/// 表示エフェクトが終了状態かどうか
	/// </summary>
	private bool isFinished = false;

	/// <summary>
	/// Opens automatically only once, when the object first starts; later opens need a caller to
	/// start OnOpenExpendEffect.
	/// </summary>
	void Start() {
		StartCoroutine (OnOpenExpendEffect ());
	}

	/// <summary>
	/// 全画面表示エフェクト開始
	/// </summary>
	public IEnumerator OnOpenExpendEffect() {
		isFinished = false;

		SetDisableEventSystem ();
		titleText.gameObject.SetActive (false);
		content.SetActive (false);
		buttonLayout.SetActive (false);
		RectTransform rect = GetComponent<RectTransform>();
		// The offsets at call time become the end state of the expansion.
		Vector2 defaultOffsetMin = rect.offsetMin;
		Vector2 defaultOffsetMax = rect.offsetMax;
		// 伸縮前座標
		rect.offsetMin = new Vector2(defaultOffsetMin.x, 270);
		// Raises the bottom edge to 270 and lowers the top edge to -270, collapsing the panel
		// vertically before the first step.
		rect.offsetMax = new Vector2(defaultOffsetMax.x, -270);
		rect.gameObject.SetActive (true);

		for (int a = 0; 13 > a; a++) {
			float s = 0f;
			if (0 < a) {
				s = a / 12f;
			}
			if (5 == a) {
				// 演出中半分位置からタイトル表示
				titleText.gameObject.SetActive (true);
			}
			// 伸張演出
			rect.offsetMin = new Vector2(defaultOffsetMin.x, 270 + defaultOffsetMin.y - (s * 270));
			// At s = 0 the bottom offset is 270 + default y, and at s = 1 it is default y. With a
			// default of 0 it steps 270, 247.5, …, 0, and the top edge mirrors this.
			rect.offsetMax = new Vector2(defaultOffsetMax.x, -270 + defaultOffsetMax.y + (s * 270));
			// Thirteen waits of effectTime / 12 give about 13/12 × effectTime in total, roughly
			// 0.54 s at the default 0.5.
			yield return new WaitForSecondsRealtime(effectTime/12);
		}

		if (OnFinishedEffect != null) {
			OnFinishedEffect (this, new System.EventArgs ());
		}

		// Content and buttons appear only after the finish handlers have run.
		content.SetActive (true);
		buttonLayout.SetActive (true);
		SetEnableEventSystem ();

		// Set only at the end of an open; the close effect does not reset it, so IsFinishedEffect
		// stays true after closing.
		isFinished = true;
	}
	/// <summary>
	/// 全画面非表示エフェクト開始
	/// </summary>
	public IEnumerator OnCloseExpendEffect() {
		SetDisableEventSystem ();
		content.SetActive(false);
		buttonLayout.SetActive(false);
		RectTransform rect = GetComponent<RectTransform>();

		// 伸縮前座標
		rect.offsetMin = new Vector2(0, 270);
		// Closing always starts from zero offsets, not from the offsets saved by the open effect.
		rect.offsetMax = new Vector2(0, -270);
		rect.gameObject.SetActive (true);

		for (int a = 0; 13 > a; a++) {
			float s = 0f;
			if (0 < a) {
				s = a / 12f;
			}
			// Step 7 is 7/12 of the way, so the title hides just past the midpoint.
			if (7 == a) {
				// 演出半分位置から消す
				titleText.gameObject.SetActive (false);
			}
			// 非表示演出
			rect.offsetMin = new Vector2(0, s * 270);
			// At s = 1 the offsets are 270 and -270, which is the collapsed strip; the object
			// itself stays active.
			rect.offsetMax = new Vector2(0, -(s * 270));
			yield return new WaitForSecondsRealtime(effectTime/12);
		}

		if (OnFinishedEffect != null) {
			OnFinishedEffect (this, new System.EventArgs ());
		}
		SetEnableEventSystem ();
	}
	/// <summary>
	/// 表示エフェクトが終了状態かどうか
	/// </summary>
	/// <returns><c>true</c>終了<c>false</c>開始</returns>
	public bool IsFinishedEffect() {
		return isFinished;
	}
}
