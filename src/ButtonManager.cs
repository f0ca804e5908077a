/*
 * Drives a Button's look by hand: every child Graphic is cross-faded to the Button's own
 * ColorBlock colours, and the button scales up while hovered or pressed. Start caches the Button
 * and forces an initial colour pass. Update then polls interactable each frame and fades to the
 * normal or disabled colour only when it has changed. isPress is shared by the pointer handlers:
 * while it is set, enter and exit leave the pressed look alone until pointer up clears it.
 * DefaultExecutionOrder(100) makes its Update run after scripts with the default order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[DefaultExecutionOrder(100)]
public class ButtonManager:MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    Button target;
    private Graphic[]  m_graphics;
    /// <summary>
    /// The list is fetched lazily and cached. It includes the button's own Graphic but skips
    /// inactive children. OnEnable drops the cache so the next access sees the current children.
    /// </summary>
    protected Graphic[] Graphics
    {
        get
        {
            if(this.m_graphics == null){
                this.m_graphics = this.GetComponentsInChildren<Graphic>();
            }
            return this.m_graphics;
        }
    }

    private void OnEnable()
    {
        m_graphics = null;
    }
    
    bool isInteractableOld;
    /// <summary>
    /// Set when the disabled colour has been applied and cleared when the normal colour is applied.
    /// </summary>
    bool isAllColor;
    bool isPress;
    float bigscale = 1.1f;

    void Awake()
    {
    }

    void Start()
    {
        target = this.GetComponent<Button>();
        // Starting from the opposite value makes the first UpdateInteractableColor see a change
        // and apply the colour for the current state at once.
        isInteractableOld = !target.interactable;
        UpdateInteractableColor();
    }

    void UpdateInteractableColor()
    {
        if(target.interactable
            && isInteractableOld != target.interactable
            )
        {
            isAllColor = false;
            float fade = GetComponent<Button>().colors.fadeDuration;
            Color destColor = GetComponent<Button>().colors.normalColor;
            foreach(var graphic in Graphics)
            {
                if(graphic == null) continue;
                // Both flags set means the fade runs on unscaled time, so it still completes when
                // Time.timeScale is 0, and alpha is blended too.
                graphic.CrossFadeColor(destColor, fade, true, true);
            }
        }
        if(! target.interactable && ! isAllColor
           && isInteractableOld != target.interactable)
        {
            float fade = GetComponent<Button>().colors.fadeDuration;
            Color destColor = GetComponent<Button>().colors.disabledColor;
            foreach(var graphic in Graphics)
            {
                if(graphic == null) continue;
                graphic.CrossFadeColor(destColor, fade, true, true);
            }
            isAllColor = true;
        }
        isInteractableOld = target.interactable;
    }

    void Update()
    {
         UpdateInteractableColor();
    }

    //やり方間違うと isPress = true のまんまになって、ボタン上部でマウス離しても元の色に戻らないからいけない。
    //IDragHandlerは、マウス押したままずらされるとUpしてもOnDragされる。
    //IPointerClickHandlerは、押下色がずっと消えないし。
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if(! target.interactable) return;
        float fade = GetComponent<Button>().colors.fadeDuration;
        Color destColor = GetComponent<Button>().colors.pressedColor;
        foreach(var graphic in Graphics)
        {
            if(graphic == null) continue;
            graphic.CrossFadeColor(destColor, fade, true, true);
        }
        // bigscale of 1.1 makes the button 10% larger on every axis.
        target.transform.localScale = new Vector3(bigscale, bigscale, bigscale);
        isPress = true;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // While pressed, hover changes are ignored, so the pressed colour survives the pointer
        // moving across the button.
        if(isPress) return;
        if(! target.interactable) return;
        float fade = GetComponent<Button>().colors.fadeDuration;
        Color destColor = GetComponent<Button>().colors.highlightedColor;
        if(isPress)
            destColor = GetComponent<Button>().colors.pressedColor;
        foreach(var graphic in Graphics)
        {
            if(graphic == null)
            {
                print("null");
                continue;
            }
            graphic.CrossFadeColor(destColor, fade, true, true);
        }
        target.transform.localScale = new Vector3(bigscale, bigscale, bigscale);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving while pressed keeps the pressed look; only OnPointerUp restores normal colour
        // and scale.
        if(isPress) return;
        if(! target.interactable) return;
        float fade = GetComponent<Button>().colors.fadeDuration;
        Color destColor = GetComponent<Button>().colors.normalColor;
        foreach(var graphic in Graphics)
        {
            if(graphic == null) continue;
            graphic.CrossFadeColor(destColor, fade, true, true);
        }
        target.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Scale and isPress are reset even for a button disabled mid-press, so it cannot stay
        // enlarged or stuck in the pressed state.
        if(! target.interactable)
        {
            target.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            isPress = false;
            return;
        }
        float fade = GetComponent<Button>().colors.fadeDuration;
        Color destColor = GetComponent<Button>().colors.normalColor;
        foreach(var graphic in Graphics)
        {
            if(graphic == null) continue;
            graphic.CrossFadeColor(destColor, fade, true, true);
        }
        target.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        isPress = false;
    }
}
