using UnityEngine;

namespace NORDETRO.Utils
{
    /// <summary>
    /// Reads the mouse (touches act as the mouse) and turns a press, drag and release into a
    /// Swipe. A swipe holds from the frame it ends until this script's next update.
    /// </summary>
    public class SwipeManager : MonoBehaviour
    {
        /// <summary>
        /// Shorter drags, in pixels, are taps rather than swipes.
        /// </summary>
        public float minSwipeLength = 100f;

        private static Swipe swipeDirection = Swipe.None;
        private Vector2 firstPressPosition;

        private static readonly Swipe[] directions = { Swipe.Up, Swipe.Down, Swipe.Left, Swipe.Right, Swipe.UpLeft, Swipe.UpRight, Swipe.DownLeft, Swipe.DownRight };
        private static readonly Vector2[] cardinals = { CardinalDirection.Up, CardinalDirection.Down, CardinalDirection.Left, CardinalDirection.Right,
            CardinalDirection.UpLeft, CardinalDirection.UpRight, CardinalDirection.DownLeft, CardinalDirection.DownRight };

        void Update()
        {
            swipeDirection = Swipe.None;

            if (Input.GetMouseButtonDown(0))
            {
                firstPressPosition = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                Vector2 currentSwipe = (Vector2)Input.mousePosition - firstPressPosition;
                if (currentSwipe.magnitude < minSwipeLength)
                    return;

                // The direction whose normalized cardinal lies closest to the drag wins.
                float bestDot = float.MinValue;
                for (int i = 0; i < directions.Length; i++)
                {
                    float dot = Vector2.Dot(currentSwipe.normalized, cardinals[i].normalized);
                    if (dot > bestDot)
                    {
                        bestDot = dot;
                        swipeDirection = directions[i];
                    }
                }
            }
        }

        public static bool IsSwipingLeft()
        {
            return swipeDirection == Swipe.Left;
        }

        public static bool IsSwipingRight()
        {
            return swipeDirection == Swipe.Right;
        }
    }
}
