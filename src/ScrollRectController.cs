/*
 * Animates a vertical ScrollRect so that a chosen child of its content, picked by sibling index or
 * GameObject, ends up at the top, bottom or centre of the view. OnStartScroll computes a
 * normalized target with GetTargetNormalized from the children's heights and the content's
 * VerticalLayoutGroup padding and spacing. It then records the normalized value the ScrollRect
 * reports for its top, locks manual vertical scrolling and sets isScroll. Update moves
 * verticalNormalizedPosition toward the target over scrollTime seconds of unscaled time and
 * unlocks scrolling when done. A new scroll is refused while one is running.
 */
using UnityEngine;

public class ScrollRectController : MonoBehaviour
{
    public bool V = false;
    public bool D = false;

    // スクロールを行うRect
    public GameObject ScoreObj;

    // スクロール処理などを行うScrollRectコンポーネント
    private UnityEngine.UI.ScrollRect scrollRect;

    // スクロール処理などを行うscoreRect用RectTransform
    private RectTransform scrollView;

    // スクロールによって配置が上下変化する(RectTransformを持つ)ゲームオブジェクトをアタッチ
    public GameObject scrollTargetObj;

    public enum ScrollMode
    {
        None,

        /// <summary> Content上でのオブジェクトの上の部分が上段に位置するようにスクロールする</summary>
        Top,

        /// <summary> Content上でのオブジェクトの下の部分が下段に位置するようにスクロールする</summary>
        Bottom,

        /// <summary> Content上でのオブジェクトの中心が画面中央に位置するようにスクロールする</summary>
        Center,
    }

    public enum ImpScrollMode
    {
        Top,
        Bottom,
    }

    [Header("オブジェクトの表示ポジション")]
    public ScrollMode scrollPositionMode = ScrollMode.Center;

    [Header("表示予定位置が実現不可能な場合の表示位置")]
    public ImpScrollMode impossibleScrollPositionMode;

    // Scroll目標位置
    private float scrollPosition;

    // スクロール時間
    private float scrollTime = 1.0f;

    // スクロール処理を開始したかどうかのフラグ
    private bool isScroll = false;

    // スクロール処理がされたかどうかのフラグ
    private int scrollCnt = 0;

    // スクロール時間
    private float scrollTimeCnt = 0.0f;

    // 指定したオブジェクトが移動される前のスクロールが一番上にあるときの基準点
    private float normalPos;

    private void Awake()
    {
        scrollRect = ScoreObj.GetComponent<UnityEngine.UI.ScrollRect>();
        scrollView = ScoreObj.GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (isScroll)
        {
            float depoint;

            // On the last step the position snaps to the target, and user scrolling is re-enabled.
            if (scrollTimeCnt > scrollTime)
            {
                depoint = 1.0f - scrollPosition;
                isScroll = false;

                scrollRect.vertical = true;
            }
            else
            {
                // scrollPosition is measured down from the top, and the animation starts from the
                // top rather than the current view. For example, with target 0.4 at half time,
                // depoint is 1 - 0.2 = 0.8.
                depoint = 1.0f - scrollPosition * (scrollTimeCnt / scrollTime);
            }

            // normalPos scales the result to what the ScrollRect reports as its top.
            scrollRect.verticalNormalizedPosition = depoint * normalPos;
            scrollTimeCnt += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// スクロールした際の指定したオブジェクトのスクロール位置を計算して返す
    /// </summary>
    private float GetTargetNormalized(int targetIndex)
    {
        // The content must carry a VerticalLayoutGroup, and targetIndex must be a valid child
        // index of it.
        var content = scrollRect.content;
        var padding = content.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().padding;

        float spacing = content.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;

        // sizeDelta is taken as the size, made non-negative with Abs; the content height also
        // excludes top and bottom padding.
        Vector2 viewSize = scrollView.sizeDelta;
        viewSize.x = Mathf.Abs(viewSize.x);
        viewSize.y = Mathf.Abs(viewSize.y);

        Vector2 contentSize = content.sizeDelta;
        contentSize.x = Mathf.Abs(contentSize.x) - (padding.left + padding.right);
        contentSize.y = Mathf.Abs(contentSize.y) - (padding.top + padding.bottom);

        float sum = 0.0f;
        float targetHeight = 0.0f;

        for (int i = 0; i < targetIndex; i++)
        {
            RectTransform targetRect = content.transform.GetChild(i).GetComponent<RectTransform>();

            sum += targetRect.sizeDelta.y;
        }

        // sum is the height of all earlier children plus spacing for one fewer gap than the index.
        // For example, three 100-high rows with spacing 10 give 300 + 20 = 320.
        sum += spacing * (targetIndex - 1);

        RectTransform targetRect2 = content.transform.GetChild(targetIndex).GetComponent<RectTransform>();

        targetHeight = targetRect2.sizeDelta.y;

        float pos = 0f;

        switch (scrollPositionMode)
        {
            // 指定したオブジェクトの上段がスクロール開始位置から0になるようになる位置
            case ScrollMode.Top:
                float topOffset = sum - spacing;
                pos = topOffset / contentSize.y;
                break;

            // 指定したオブジェクトの真ん中がスクロール開始位置から表示されている画面の半分の位置になるようになる位置
            case ScrollMode.Center:
                float centerOffset = sum - viewSize.y / 2.0f;

                // Centre mode: with sum 320, a view of 400, a target 100 high and content 1000,
                // the result is (320 - 200 + 50) / 1000 = 0.17.
                pos = (centerOffset + targetHeight / 2.0f) / contentSize.y;
                break;

            // 指定したオブジェクトの下段がスクロール開始位置から表示されている画面の下に来るようになる位置
            case ScrollMode.Bottom:
                // Bottom mode moves the target's lower edge, plus two spacings, to the bottom of
                // the view.
                float bottomOffset = sum + targetHeight + spacing * 2 - viewSize.y;
                pos = bottomOffset / contentSize.y;
                break;
        }

        // A target outside 0..1 is recomputed with the fallback mode and then clamped at the bound
        // it crossed.
        if (pos < 0.0f)
        {
            switch (impossibleScrollPositionMode)
            {
                case ImpScrollMode.Bottom:
                    float bottomOffset = sum + targetHeight + spacing * 2 - viewSize.y;
                    pos = bottomOffset / contentSize.y;
                    break;

                case ImpScrollMode.Top:
                    float topOffset = sum - spacing;
                    pos = topOffset / contentSize.y;
                    break;
            }

            if (pos < 0.0f)
            {
                pos = 0.0f;
            }
        }
        else if (pos > 1.0f)
        {
            switch (impossibleScrollPositionMode)
            {
                case ImpScrollMode.Bottom:
                    float bottomOffset = sum + targetHeight + spacing * 2 - viewSize.y;
                    pos = bottomOffset / contentSize.y;
                    break;

                case ImpScrollMode.Top:
                    float topOffset = sum - spacing;
                    pos = topOffset / contentSize.y;
                    break;
            }

            if (pos > 1.0f)
            {
                pos = 1.0f;
            }
        }

        return pos;
    }

    /// <summary>
    /// スクロールした際の指定したオブジェクトのスクロール位置を計算して返す(オーバーロード)
    /// </summary>
    private float GetTargetNormalized(GameObject target)
    {
        int targetIndex = target.transform.GetSiblingIndex();
        return GetTargetNormalized(targetIndex);
    }

    public void OnDebugStartScroll()
    {
        if (isScroll)
        {
            return;
        }

        // Same start sequence as OnStartScroll, but for scrollTargetObj.
        scrollPosition = GetTargetNormalized(scrollTargetObj.transform.GetSiblingIndex());

        // スクロールを開始する
        isScroll = true;
        scrollTimeCnt = 0.0f;

        // Jumps to the top to read the ScrollRect's value for it, then puts the view back before
        // the animation starts.
        float pos = scrollRect.verticalNormalizedPosition;
        scrollRect.verticalNormalizedPosition = 1f;
        normalPos = scrollRect.verticalNormalizedPosition;
        scrollRect.verticalNormalizedPosition = pos;

        scrollCnt = 0;
        // Blocks user dragging during the animation; Update turns it back on at the end.
        scrollRect.vertical = false;

        scrollPosition = GetTargetNormalized(scrollTargetObj);
    }

    public void OnStartScroll(int index)
    {
        if (isScroll)
        {
            return;
        }

        scrollPosition = GetTargetNormalized(index);

        // スクロールを開始する
        isScroll = true;
        scrollTimeCnt = 0.0f;

        float pos = scrollRect.verticalNormalizedPosition;
        scrollRect.verticalNormalizedPosition = 1f;
        normalPos = scrollRect.verticalNormalizedPosition;
        scrollRect.verticalNormalizedPosition = pos;

        scrollCnt = 0;
        scrollRect.vertical = false;
    }

    public void OnStartScroll(GameObject target)
    {
        OnStartScroll(target.transform.GetSiblingIndex());
    }
}
