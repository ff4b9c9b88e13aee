/*
 * Looks up one component of type T at construction, under a named parent or across the scene, and
 * sets IsReady to whether it was found.
 */
using UnityEngine;

namespace BelveRio.Core
{
    public class LevelResource<T> where T : UnityEngine.Component
    {
        /// <param name="containerName">The name of the parent object. If not given, the whole level will be searched</param>
        public LevelResource(string containerName)
        {
            ContainerName = containerName;
            try
            {
                if (containerName != null)
                {
                    var container = GameObject.Find(containerName);
                    // GameObject.Find returns null for an unknown name, so this line then throws
                    // and the catch marks the resource unready.
                    Instance = container.GetComponentInChildren<T>();

                }
                else
                {
                    Instance = UnityEngine.Object.FindObjectOfType<T>();
                }
                // The cast uses Unity's null check, which also treats destroyed objects as null.
                IsReady = (UnityEngine.Object)Instance != null;
            }
            catch
            {
                Instance = default(T);
                IsReady = false;
            }
        }

        public string ContainerName { get; private set; }

        public T Instance { get; private set; }

        public bool IsReady { get; private set; }
    }

}
