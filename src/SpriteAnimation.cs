/*
 * Cycles through a sprite array on an Image or a SpriteRenderer, chosen by isImage, at animeSP
 * frames per second of scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    public bool isImage = false;
    public Sprite[] sprite;
    private float animeCnt = 0f;
    private float animeSP = 5f;

    // Start is called before the first frame update
    private void Start()
    {
    }

    public void SetSpeed(float sp)
    {
        animeSP = sp;
    }

    public void SetSprite(Sprite[] anime)
    {
        if (isImage)
        {
            // anime must have at least one element; the first frame is shown at once.
            GetComponent<Image>().sprite = anime[0];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = anime[0];
        }
        // Copies the array into a new one, so later changes to the caller's array do not affect
        // the animation.
        sprite = new Sprite[anime.Length];

        for (int i = 0; i < anime.Length; i++)
        {
            sprite[i] = anime[i];
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (sprite.Length == 0)
        {
            return;
        }

        animeCnt += Time.deltaTime;

        if (isImage)
        {
            // The frame index is elapsed time × speed wrapped by the array length, e.g. 1.3
            // seconds at speed 5 gives 6.5; 6.5 mod 4 is 2.5, which truncates to frame 2.
            GetComponent<Image>().sprite = sprite[(int)((animeCnt * animeSP) % sprite.Length)];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = sprite[(int)((animeCnt * animeSP) % sprite.Length)];
        }
    }
}
