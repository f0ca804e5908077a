/*
 * Animates the player's Image frame by frame from a sprite atlas and keeps a sword overlay in step
 * with it. Awake loads each state's frames by name. SetAnime chooses the frame array and speed,
 * and plays either a looping or a still body-scale Animator state. Update picks frame
 * floor(animeCnt × animeSP × speedRate) modulo the frame count and drives the sword frames from
 * the same counter. LateUpdate keeps the sword 14 units above the body.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PlayerAnimation : MonoBehaviour {
    public enum Type {
        walk,
        death,
        hit,
        attack,
        down,
        flash,
        nearwalk
    }
    public SpriteAtlas atlas;
    private Sprite[] walk;
    private Sprite[] hit;
    private Sprite[] death;
    private Sprite[] flash;
    private Sprite[] attack;
    private Sprite[] nearwalk;
    private Sprite[] down;
    public Image sword;
    private Sprite[] attack_sword;

    private Sprite[] currentSprites;
    private Type type;
    private float animeCnt;
    public bool isPause;
    private Animator ani;
    public bool isLastStop;
    public float speedRate = 1f;
    private bool isSword;

    private float animeSP = 5f;
    // Use this for initialization
    void Awake() {
        // Names are prefix plus id, such as "char01_5". Repeated ids hold a frame longer, so
        // attack shows frame 2 for two ticks.
        SetSprite("char01_", ref walk, new int[] { 5, 6 });
        SetSprite("char01_", ref hit, new int[] { 12 });
        SetSprite("char01_", ref death, new int[] { 17 });
        SetSprite("char01_", ref down, new int[] { 8 });
        SetSprite("char01_", ref flash, new int[] { 2, 7, 2, 7, 2, 7 });
        SetSprite("char01_", ref attack, new int[] { 2, 2, 3, 3, 4 });
        SetSprite("char01_", ref nearwalk, new int[] { 18, 19 });
        SetSprite("Efc_weapon_", ref attack_sword, new int[] { 0, 1, 2, 3, 4 });

        ani = GetComponent<Animator>();
        SetAnime(Type.walk);
    }

    private void SetSprite(string name, ref Sprite[] sprites, int[] ids) {
        sprites = new Sprite[ids.Length];
        for (int a = 0; a < ids.Length; a++) {
            // Negative ids leave null entries. For the sword, a null frame hides the overlay
            // during an attack.
            if (ids[a] >= 0) {
                sprites[a] = atlas.GetSprite(name + ids[a]);
            }
        }
    }

    /// <summary>
    /// Swaps frames only for walk and nearwalk, without resetting animeCnt or type, so a walk cycle
    /// continues in place. For other types only the speed changes.
    /// </summary>
    public void ChengeSprite(Type type, float speedAdd) {
        switch (type) {
            case Type.walk:
                currentSprites = walk;
                break;
            case Type.nearwalk:
                currentSprites = nearwalk;
                break;
        }
        // The speed becomes 5 frames per second plus speedAdd, and it stays until the next
        // SetAnime resets it.
        animeSP = 5f + speedAdd;
    }

    public void SetAnime(Type type) {
        isSword = false;
        this.type = type;
        animeCnt = 0;
        // The default is 5 frames per second. Flash uses 9, and attack uses 27, so its 5 frames
        // take about 0.19 s.
        animeSP = 5f;
        switch (type) {
            case Type.walk:
                currentSprites = walk;
                break;
            case Type.nearwalk:
                currentSprites = nearwalk;
                break;
            case Type.death:
                currentSprites = death;
                break;
            case Type.hit:
                currentSprites = hit;
                break;
            case Type.down:
                currentSprites = down;
                break;
            case Type.flash:
                animeSP = 9f;
                currentSprites = flash;
                break;
            case Type.attack:
                animeSP = 27f;
                isSword = true;
                currentSprites = attack;
                break;
        }
        switch (type) {
            case Type.walk:
            case Type.hit:
            case Type.nearwalk:
                ani.Play("body_scale_loop");
                break;
            case Type.death:
            case Type.attack:
            case Type.down:
            case Type.flash:
                ani.Play("body_scale_stop");
                break;
        }
        // Every state change hides the sword; Update shows it again only in the attack state.
        sword.enabled = false;
    }
    public bool Fin() {
        // Becomes true once the counter passes the frame count; attack at speedRate 1 ends after 5
        // / 27 ≈ 0.19 s. isLastStop uses >= instead, so its freeze starts one index earlier.
        return animeCnt * animeSP * speedRate > currentSprites.Length;
    }
    // Update is called once per frame
    private void LateUpdate() {
        // Set in LateUpdate so it follows the body's position after this frame's movement.
        sword.transform.position = transform.position + new Vector3(0, 14f, 0);
    }
    void Update() {
        if (isPause) {
            return;
        }
        animeCnt += Time.deltaTime;
        if (isLastStop) {
            // With isLastStop set, updates halt once the index reaches the end, so the previously
            // shown frame remains.
            if ((int)(animeCnt * animeSP * speedRate) >= currentSprites.Length) {
                return;
            }
        }
        GetComponent<Image>().sprite = currentSprites[(int)(animeCnt * animeSP * speedRate % currentSprites.Length)];
        // The sword frame advances even outside attacks but stays hidden then. Attack and sword
        // both have 5 frames, so they stay in step.
        sword.sprite = attack_sword[(int)(animeCnt * animeSP * speedRate % attack_sword.Length)];

        if (isSword) {
            if (sword.sprite == null) {
                sword.enabled = false;
            } else {
                sword.enabled = true;
            }
        }
    }
}
