/*
 * Plays the "SlashMark" animator state forwards or backwards on every object in objs. It also
 * publishes a cycling rainbow colour through the static rainbowColor and applies it to each
 * object's Image while keeping that image's alpha. Awake caches each object's Animator and Image
 * in parallel arrays, and OnEnable starts the Open animation. StartAnimation(Close, true) plays
 * the state in reverse, and Update deactivates the GameObject once IsFinishAnime reports every
 * animator at its end. DamageNeedle reads rainbowColor each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyDamageEffect : MonoBehaviour
{
    [SerializeField] private GameObject[] objs;

    public enum AnimeType
    {
        Open,
        Close,
    }

    private Animator[] objAnimators;
    private int length;

    // 色変化エフェクトをつけたいオブジェクト
    private Image[] colorChangeObjs;

    // 虹ゲージ
    [SerializeField]
    [Header("sinの周期(Hz)")]
    private float particleColorFreq = 3.0f;
    private float particleBaseFloat = 0.5f;

    // 虹色変更時の色を保管しておく
    public static Color rainbowColor = new Color();

    private AnimeType currentMode;
    private int latt = 0;
    private float deltatime = 0f;
    private bool isCloseDisActive = false;

    private void Awake()
    {
        length = objs.Length;

        objAnimators = new Animator[length];
        colorChangeObjs = new Image[length];

        for (int i = 0; length > i; i++)
        {
            objAnimators[i] = objs[i].GetComponent<Animator>();
            colorChangeObjs[i] = objs[i].GetComponent<Image>();
        }
    }

    private void OnEnable()
    {
        StartAnimation(AnimeType.Open);
    }

    private Color _color;

    private void Update()
    {
        // A Close requested with auto-deactivation ends here once every animator has reached
        // normalized time 0.
        if (isCloseDisActive && IsFinishAnime())
        {
            isCloseDisActive = false;
            gameObject.SetActive(false);
        }


        // 虹ゲージを変化させる
        rainbowColor.r = particleBaseFloat + 0.17f + Mathf.Sin(2.0f * Mathf.PI * particleColorFreq * Time.time) / 3.0f;
        // Each channel is a sine around 0.67 with amplitude 1/3, so it ranges about 0.34..1.0. Red
        // runs at particleColorFreq, green at one third and blue at two thirds of it, so the
        // channels drift apart into changing hues.
        rainbowColor.g = particleBaseFloat + 0.17f + Mathf.Sin(2.0f / 3.0f * Mathf.PI * particleColorFreq * Time.time) / 3.0f;
        rainbowColor.b = particleBaseFloat + 0.17f + Mathf.Sin(2.0f / 3.0f * 2 * Mathf.PI * particleColorFreq * Time.time) / 3.0f;
        rainbowColor.a = 1;

        UpdateRainbow();
    }

    private void UpdateRainbow()
    {
        // 色変化オブジェクトを更新する
        for (int i = 0; colorChangeObjs.Length > i; i++)
        {
            _color = rainbowColor;
            // The RGB comes from the rainbow, but each image keeps its own alpha, so alpha
            // animations are not overwritten.
            _color.a = colorChangeObjs[i].color.a;
            colorChangeObjs[i].color = _color;
        }
    }

    public void StartAnimation(AnimeType type, bool _isCloseDisActive = false)
    {
        switch (type)
        {
            case AnimeType.Open:
                for (int i = 0; length > i; i++)
                {
                    // Forward playback restarts from time 0 with Speed 1. Close mirrors this with
                    // Speed -1 from time 1, which IsFinishAnime treats as done when normalized
                    // time reaches 0.
                    objAnimators[i].SetFloat("Speed", 1.0f);
                    objAnimators[i].Play("SlashMark", 0, 0f);

                    currentMode = AnimeType.Open;
                    isCloseDisActive = false;


                }
                break;

            case AnimeType.Close:
                for (int i = 0; length > i; i++)
                {
                    objAnimators[i].SetFloat("Speed", -1.0f);
                    objAnimators[i].Play("SlashMark", 0, 1f);

                    currentMode = AnimeType.Close;
                    isCloseDisActive = _isCloseDisActive;


                }
                break;
        }
    }

    public bool IsFinishAnime()
    {
        for (int i = 0; length > i; i++)
        {
            var currentAnim = objAnimators[i].GetCurrentAnimatorStateInfo(0);

            // Any animator still between its end points makes this false; with an empty objs array
            // the method returns true immediately.
            if (currentMode == AnimeType.Open && currentAnim.normalizedTime < 1f)
            {
                return false;
            }

            if (currentMode == AnimeType.Close && currentAnim.normalizedTime > 0f)
            {
                return false;
            }
        }

        return true;
    }
}
