/*
 * Holds eight shared read-only Vector2 directions, four along the axes and four diagonals, for
 * code that needs fixed grid directions.
 */
using UnityEngine;
/*
    ^-----------------x-----------------^
    ^--------------Cardinals-------------^
    ^-----------------x-----------------^
*/
namespace NORDETRO.Utils
{
  class CardinalDirection
  {
      public static readonly Vector2 Up = new Vector2(0f, 1f);
      public static readonly Vector2 Down = new Vector2(0f, -1f);
      public static readonly Vector2 Right = new Vector2(1f, 0f);
      public static readonly Vector2 Left = new Vector2(-1f, 0f);
      /// <summary>
      /// The diagonals are not normalized; each has a length of about 1.414, so moving by one of
      /// them times a speed covers more distance than moving along an axis.
      /// </summary>
      public static readonly Vector2 UpRight = new Vector2(1f, 1f);
      public static readonly Vector2 UpLeft = new Vector2(-1f, 1f);
      public static readonly Vector2 DownRight = new Vector2(1f, -1f);
      public static readonly Vector2 DownLeft = new Vector2(-1f, -1f);
  }
}
