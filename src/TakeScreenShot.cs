/*
 * Takes a screenshot behind a camera-flash effect. ScreenIt fades the HUD flash in over 0.25 s and
 * out over 0.35 s, and only after that does the capture coroutine start, so the flash overlay is
 * hidden by then. The coroutine points the main camera and its child cameras at a screen-sized
 * render texture, then reads it back and shrinks it to 400 px wide. The image is saved as PNG to
 * screenshot.png, kept as bytes and shown as a sprite on the game-over screen.
 */
#define DEBUG

using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DG;

public class TakeScreenShot : MonoBehaviour
{
    [SerializeField]
    private GameObject screenshotAdds;

    RenderTexture texture;

    private byte[] imageData;
    private string savedPath;
    private int width, height;
    private Sprite shot;



    void Start()
    {
        // The render texture matches the screen size, which the full-screen ReadPixels in
        // SaveScreenShot depends on.
        texture = new RenderTexture(Screen.width, Screen.height, 24);
        width = 400;
        // Keeps the screen's aspect ratio: at 1920x1080 the result is 400x225.
        height = Mathf.RoundToInt(width * ((float)Screen.height / (float)Screen.width));
    }

    void OnDestroy()
    {
        if (texture != null) Destroy(texture);
    }

    public void RemoveScreenshotAdds()
    {
    }


    private void ShowScreenshotAddons()
    {
    }

    public void ScreenIt()
    {
        ShowScreenshotAddons();
        Flash();
        GameController.instance.sound.PlaySfx(Sfx.camera);
    }

    private void Flash()
    {
        GameController.instance.hud.flash.DOFade(0f, 0f);
        GameController.instance.hud.flash.gameObject.SetActive(true);
        GameController.instance.hud.flash.DOFade(1f, 0.25f).OnComplete(FadeFlash);
    }

    private void FadeFlash(){
        GameController.instance.hud.flash.DOFade(0f, 0.35f).OnComplete(FinishFlash);
    }

    private void FinishFlash(){
        GameController.instance.hud.flash.gameObject.SetActive(false);
        // Without render-texture support no capture happens, and ImagePath and ImageData stay at
        // their previous values, which are null before any capture.
        if (SystemInfo.supportsRenderTextures)
        {
            StartCoroutine(SaveScreenShot());
        }
    }

    public string ImagePath{
        get { return savedPath;}
    }

    public byte[] ImageData
    {
        get { return imageData; }
    }

    private IEnumerator SaveScreenShot()
    {
        yield return new WaitForEndOfFrame();
        Camera.main.targetTexture = texture;
        foreach(Camera camera in Camera.main.GetComponentsInChildren<Camera>()){
            camera.targetTexture = texture;
        }
        // Routes all cameras into the texture for 0.2 s so at least one full frame is rendered
        // there, then hands them back to the screen.
        yield return new WaitForSeconds(0.2f);
        Camera.main.targetTexture = null;
        foreach(Camera camera in Camera.main.GetComponentsInChildren<Camera>()){
            camera.targetTexture = null;
        }

        Texture2D screenTexture = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,true);
        RenderTexture.active = texture;
        screenTexture.ReadPixels(new Rect(0,0,Screen.width,Screen.height), 0, 0);
        screenTexture.Apply(); 

        Texture2D resized = ScaleTexture(screenTexture, width, height);
        Destroy(screenTexture);
        imageData = resized.EncodeToPNG();

        RenderTexture.active = null;
        texture.DiscardContents();

        savedPath = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // Each capture overwrites the same file.
        File.WriteAllBytes(savedPath, imageData);

        // The previous capture's sprite and texture go when this one replaces it.
        if (shot != null) { Destroy(shot.texture); Destroy(shot); }
        shot = Sprite.Create(resized, new Rect(0,0,resized.width,resized.height), new Vector2(0.5f,0.5f), 100);
        GameController.instance.hud.gameover.screenshotImage.sprite = shot;

        RemoveScreenshotAdds();
    }

    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        // This simplifies to 1/targetWidth, giving a UV step per target pixel. px % targetWidth is
        // the column and px / targetWidth is the row, so for a 400-wide target, pixel 401 samples
        // column 1 of row 1 at u = 1/400, v = 1/225.
        float incX = ((1.0f / source.width) * ((float)source.width / targetWidth));
        float incY = ((1.0f / source.height) * ((float)source.height / targetHeight));
        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth),
                incY * Mathf.Floor(px / targetWidth));
        }
        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }
}
