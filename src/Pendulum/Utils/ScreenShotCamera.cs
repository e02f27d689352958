/*
 * Renders this object's Camera off-screen into a square render texture and saves its centered
 * 512×512 region as screenShot.png in persistentDataPath. The camera is disabled in Start, so it
 * renders only when CreateShareImage calls Render. Unity then calls OnPostRender, which builds the
 * image and writes the file. Start must run before CreateShareImage, because it creates the
 * texture and the camera reference.
 */
using UnityEngine;
using System.IO;
using NORDETRO.Utils;

namespace Pendulum.Utils
{
    public class ScreenShotCamera : MonoBehaviour
    {
        private Camera screenShotCamera;

        private int screenShotWidth = 512;
        private int screenShotHeight = 512;
        private RenderTexture screenShotRenderTexture;
        private Texture2D screenShot;

        private bool isScreenShotRendered = false;

        void Start()
        {
            // Both sides come from Screen.height: for example, 1920 gives 2048×2048. The 512-pixel
            // crop needs the texture to be at least 512 on each side.
            screenShotRenderTexture = new RenderTexture(Mathf.ClosestPowerOfTwo(Screen.height), Mathf.ClosestPowerOfTwo(Screen.height), 0);
            screenShotRenderTexture.antiAliasing = 1;
            screenShotRenderTexture.anisoLevel = 0;
            screenShotRenderTexture.volumeDepth = 0;
            screenShotRenderTexture.useMipMap = false;

            screenShotCamera = GetComponent<Camera>();
            screenShotCamera.targetTexture = screenShotRenderTexture;
            // The half-height in world units is Screen.height divided by 200, so a 1920-pixel
            // screen gives 9.6.
            screenShotCamera.orthographicSize = Screen.height / 2f / 100f;
            screenShotCamera.enabled = false;

            isScreenShotRendered = false;
        }

        public void CreateShareImage()
        {
            // Writes the current session score into the text that appears in the rendered image.
            GameObjectManager.GetObjectByName("screenShotShareScore").
                GetComponent<TextMesh>().text = GamePreferenceManager.GetSessionScore().ToString();

            // The previous image is destroyed so it is not reused; OnPostRender sets the new one.
            Destroy(screenShot);
            screenShot = null;
            screenShotCamera.Render();
        }

        void OnPostRender()
        {
            screenShot = new Texture2D(screenShotWidth, screenShotHeight, TextureFormat.RGB24, false);
            // The crop origin is half the texture size minus 256. For a 2048 texture that is 768,
            // so pixels 768 to 1279 are read on each axis.
            screenShot.ReadPixels(new Rect(
                (screenShotRenderTexture.width / 2 - screenShotWidth / 2), (screenShotRenderTexture.height / 2 - screenShotHeight / 2),
                screenShotWidth, screenShotHeight), 0, 0);
            screenShot.Apply();
            // Each capture overwrites the same file path.
            File.WriteAllBytes(Application.persistentDataPath + "/screenShot.png", screenShot.EncodeToPNG());
            isScreenShotRendered = true;
        }

        void OnDestroy()
        {
            Destroy(screenShotRenderTexture);
        }
    }
}
