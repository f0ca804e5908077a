/*
 * Keeps the attached orthographic camera showing a fixed width:height area by shrinking its
 * viewport rect, which adds bars top and bottom or at the sides. The work is redone only when the
 * screen aspect changes.
 */
using UnityEngine;

public class StableAspect : MonoBehaviour
{
    bool D = false;

    Camera cam;
    float beforeAspect; //変化があったかどうかを確認
    public float width = 480; //適用する解像度、幅。
    public float height = 270; //適用する解像度、高。
    float pixelPerUnit = 1.0f;//pixel per unit. Scaleを100%にしたときの1ユニット

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake () {
        onChangeAspect();
    }
	
    /// <summary>
    /// Update.
    /// </summary>
    void Update () {
        onChangeAspect();
    }

    /// <summary>
    /// Raises the change aspect event.
    /// </summary>
    void onChangeAspect(){
        float currentAspect = (float)Screen.width / (float)Screen.height;
        // beforeAspect starts at 0, so the first call always applies. Exact equality means any
        // change in aspect triggers a recompute.
        if(currentAspect == beforeAspect){     //前回と比較し、Aspectが変わっていない場合
            return;                             //カメラ処理を行わない。
        }else{
            beforeAspect = currentAspect;
            //グレーの部分が出てくるときでも全体がゲームscreenに表示されているが、
            //cam.orthographicSize < screenHeight の時は画面の高さほどゲームが写っていない
            float targetAspect = width / height;
            cam = GetComponent<Camera>();
            // orthographicSize is half the visible height in units, so 270 high gives 135, which
            // is one unit per pixel of the target resolution.
            cam.orthographicSize = (height / 2) / pixelPerUnit;
            // A 1920x1440 screen is narrower than 480:270, so convertRatio = 0.25 and screenHeight
            // = 270 / 360 = 0.75, giving a rect at y 0.125 with height 0.75. A 2560x1080 screen
            // instead gets screenWidth = 480 / 640 = 0.75 at x 0.125.
            if( targetAspect > currentAspect){
                float convertRatio = width / Screen.width;
                float screenHeight = height / (Screen.height * convertRatio);
                cam.rect 
                    = new Rect(0,(1-screenHeight)/2, 1, screenHeight);
            }else{
                float convertRatio = height / Screen.height;
                float screenWidth = width / (Screen.width * convertRatio);
                cam.rect = new Rect((1-screenWidth)/2, 0, screenWidth, 1);
            }
        }
    }
}
