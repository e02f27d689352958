/*
 * Returns the visible world width and height of the main orthographic camera, computed on first
 * use and then cached.
 */
using UnityEngine;

namespace NORDETRO.Utils
{
    public class ScreenToWorldSizeUtil
    {
        private static float screenHeight = -1, screenWidth = -1;

        private static void Init()
        {
            // orthographicSize is half the view height. A size of 5 on a 1080x1920 screen gives a
            // height of 10 and a width of 5.625.
            screenHeight = Camera.main.orthographicSize * 2f;
            screenWidth = screenHeight * ((float)Screen.width / Screen.height);
        }

        public static float GetWidth()
        {
            if (screenWidth == -1) Init();
            return screenWidth;
        }

        public static float GetHeight()
        {

            if (screenHeight == -1) Init();
            return screenHeight;
        }
    }
}
