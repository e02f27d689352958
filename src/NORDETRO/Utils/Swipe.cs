/*
 * Lists swipe directions: the eight compass directions, plus None.
 */
using UnityEngine;

namespace NORDETRO.Utils
{
    public enum Swipe { None, Up, Down, Left, Right, UpLeft, UpRight, DownLeft, DownRight };
}
