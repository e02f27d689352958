// Stand-in for Explodable, a 2D destruction plug-in: a small working replacement. Its fragments
// are made beforehand as inactive children; explode sets them free under the given parent,
// where they stay, and destroys the whole object.
using UnityEngine;

public class Explodable : MonoBehaviour
{
    public void explode(Transform fragmentParent)
    {
        while (transform.childCount > 0)
        {
            Transform fragment = transform.GetChild(0);
            fragment.SetParent(fragmentParent, true);
            fragment.gameObject.SetActive(true);
        }
        Destroy(gameObject);
    }
}
