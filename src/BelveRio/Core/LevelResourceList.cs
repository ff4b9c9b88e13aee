/*
 * Collects every component of type T at construction, under a named parent object or across the
 * scene; IsReady is true only when at least one was found, and List is never left null.
 */
using BelveRio.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelveRio.Core
{
    public class LevelResourceList<T> where T : UnityEngine.Component
    {
         /// <param name="containerName">The name of the parent object. If not given, the whole level will be searched</param>
        public LevelResourceList(string containerName)
        {
            ContainerName = containerName;
            try
            {
                if(containerName != null)
                {
                    var container = GameObject.Find(containerName);
                    // GetComponentsInChildren includes the parent itself; a missing parent throws
                    // here, which the catch turns into an empty, unready list.
                    List = container.GetComponentsInChildren<T>().ToList();
                    
                }
                else
                {
                    List = UnityEngine.Object.FindObjectsOfType<T>().ToList();
                }
                IsReady = List.Count > 0;
            }
            catch
            {
                List = new List<T>();
                IsReady = false;
            }
        }

        public string ContainerName { get; private set; }
        public List<T> List { get; private set; }
        public bool IsReady { get; private set; }
    }
}
