using UnityEngine;

namespace NORDETRO.Data
{
    /// <summary>
    /// A snapshot of a transform, kept by GameObjectManager to put an object back where it was.
    /// </summary>
    public class TransformData
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;
    }
}
