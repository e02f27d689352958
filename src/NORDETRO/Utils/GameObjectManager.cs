/*
 * Looks up GameObjects by name beneath the root passed to Init and caches each result. On the
 * first successful lookup it also saves the object's local position, rotation and scale, and
 * ResetTransformDataByName can later restore that snapshot. Init must run first: it sets the root,
 * clears every cache and registers the root itself under "gameManager". A cached object that has
 * been destroyed compares equal to null in Unity. On the next lookup its entry and snapshot are
 * dropped, the tree is searched again and a fresh snapshot is taken.
 */
using UnityEngine;
using System.Collections.Generic;
using NORDETRO.Data;

namespace NORDETRO.Utils
{
    public class GameObjectManager
    {
        private static GameObject gameManagerInstance;

        /// <summary>
        /// Keyed by object name, so when several descendants share a name, only the first one the
        /// depth-first search finds is ever returned.
        /// </summary>
        private static Dictionary<string, GameObject> cachedGameObjectsByName = new Dictionary<string, GameObject>();
        private static Dictionary<string, GameObject[]> cachedGameObjectArraysByTag = new Dictionary<string, GameObject[]>();

        /// <summary>
        /// Each entry is the local transform captured when the name was first cached, not the state
        /// the object had in the scene file.
        /// </summary>
        private static Dictionary<string, TransformData> savedGameObjectTransformDataByName = new Dictionary<string, TransformData>();

        /// <summary>
        /// Game object manger initializer
        /// </summary>
        /// <param name="gameManager"></param>
        public static void Init(GameObject gameManager)
        {
            gameManagerInstance = gameManager;
            cachedGameObjectsByName.Clear();
            cachedGameObjectArraysByTag.Clear();
            savedGameObjectTransformDataByName.Clear();
            // cache self
            cachedGameObjectsByName.Add("gameManager", gameManager);
            Debug.Log("GameObjectManager: initialized.");
        }

        /// <summary>
        /// Descendant of gameManager gameObject search 
        /// Cached search features by name
        /// Button, slider, inputfield Named gameObjects can be detected
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GameObject GetObjectByName(string name)
        {
            if (cachedGameObjectsByName.ContainsKey(name))
            {
                // Destroyed objects are removed together with their snapshot, so the search below
                // re-runs and the Add calls cannot meet an existing key.
                if (cachedGameObjectsByName[name] == null)
                {
                    cachedGameObjectsByName.Remove(name);
                    savedGameObjectTransformDataByName.Remove(name);
                }
                else
                {
                    return cachedGameObjectsByName[name];
                }
            }

            // gameManagerInstance is only set by Init; before that call this line throws.
            Transform findResult = FindDescendantTransform(gameManagerInstance.transform, name);
            if (findResult != null)
            {
                // Add cannot collide here: a key still present at this point held a live object
                // and already returned above.
                cachedGameObjectsByName.Add(name, findResult.gameObject);
                // Because the snapshot is taken now, a later reset returns the object to its state
                // at its first lookup.
                SaveTransformDataByName(name);
                return findResult.gameObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds a descendant transform by name
        /// </summary>
        /// <param name="searchTransform"></param>
        /// <param name="descendantName"></param>
        /// <returns></returns>
        private static Transform FindDescendantTransform(Transform searchTransform, string descendantName)
        {
            // Depth-first in child-index order. A child's whole subtree is searched before its
            // later siblings, and the starting transform itself is never compared. Example: the
            // root has A, whose child B is named "X", and a later child C, also named "X";
            // searching for "X" returns B.
            Transform finalTransform = null;
            int childCount = searchTransform.childCount;
            for (int ix = 0; ix < childCount; ix++)
            {

                Transform childTransform = searchTransform.GetChild(ix);
                // A non-matching child that has children is searched recursively; the loop stops
                // on the first hit and moves to the next sibling on a miss.
                if (childTransform.name != descendantName && childTransform.childCount > 0)
                {
                    Transform findTransform = FindDescendantTransform(childTransform, descendantName);
                    if (findTransform != null)
                    {
                        finalTransform = findTransform;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    // Reached when the child matches or has no children. Only a non-matching leaf
                    // is skipped, and a matching child is returned without looking inside it.
                    if (childTransform.name != descendantName && childTransform.childCount == 0)
                    {
                        continue;
                    }
                    else
                    {
                        finalTransform = childTransform;
                        break;
                    }
                }
            }

            return finalTransform;
        }

        /// <summary>
        /// Save the transform data of given gameObject with name
        /// </summary>
        /// <param name="name"></param>
        public static void SaveTransformDataByName(string name)
        {
            // The name must already be cached, or the indexer throws KeyNotFoundException. A
            // second call for the same name throws because Add rejects the existing key.
            if (cachedGameObjectsByName[name] != null)
            {
                savedGameObjectTransformDataByName.Add(name, SaveLocalTransformData(cachedGameObjectsByName[name].transform));
            }
        }

        /// <summary>
        /// load local transform data for a gameObject with name
        /// </summary>
        /// <param name="name"></param>
        public static void ResetTransformDataByName(string name)
        {
            // Does nothing unless both caches hold the name. If the cached object has been
            // destroyed, only the snapshot is dropped and the object entry stays until
            // GetObjectByName removes it.
            if (savedGameObjectTransformDataByName.ContainsKey(name) && cachedGameObjectsByName.ContainsKey(name))
            {
                if (savedGameObjectTransformDataByName[name] == null || cachedGameObjectsByName[name] == null)
                {
                    savedGameObjectTransformDataByName.Remove(name);
                }
                else
                {
                    LoadLocalTransformData(cachedGameObjectsByName[name].transform, savedGameObjectTransformDataByName[name]);
                }
            }
        }

        /// <summary>
        /// Transform saver utility
        /// </summary>
        /// <param name="aTransform"></param>
        /// <returns></returns>
        private static TransformData SaveLocalTransformData(Transform aTransform)
        {
            // Local values are relative to the parent, so restoring them puts the object back in
            // the same place relative to a parent that has since moved.
            TransformData tmp = new TransformData();
            tmp.position = aTransform.localPosition;
            tmp.rotation = aTransform.localRotation;
            tmp.localScale = aTransform.localScale;
            return tmp;
        }

        /// <summary>
        /// World position saver data utility
        /// </summary>
        /// <param name="aTransform"></param>
        /// <returns></returns>
        private static TransformData SaveWorldTransformData(Transform aTransform)
        {
            TransformData tmp = new TransformData();
            tmp.position = aTransform.position;
            tmp.rotation = aTransform.rotation;
            // Transform has no settable world scale (lossyScale is read-only), so only the local
            // scale is stored here.
            tmp.localScale = aTransform.localScale;
            return tmp;
        }

        /// <summary>
        /// Local data loader
        /// </summary>
        /// <param name="aTransform"></param>
        /// <param name="aData"></param>
        private static void LoadLocalTransformData(Transform aTransform, TransformData aData)
        {
            aTransform.localPosition = aData.position;
            aTransform.localRotation = aData.rotation;
            aTransform.localScale = aData.localScale;
        }

        /// <summary>
        /// World data loader
        /// </summary>
        /// <param name="aTransform"></param>
        /// <param name="aData"></param>
        private static void LoadWorldTransformData(Transform aTransform, TransformData aData)
        {
            aTransform.position = aData.position;
            aTransform.rotation = aData.rotation;
            // Scale is restored as local scale, so the result matches the saved world size only if
            // the parent's scale is unchanged.
            aTransform.localScale = aData.localScale;
        }
    }
}
