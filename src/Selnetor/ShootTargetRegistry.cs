/*
 * Inspector-filled table of shootable target prefabs; GetTarget returns the first entry whose
 * TargetId matches, or null when none does.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Selnetor
{
    public class ShootTargetRegistry : MonoBehaviour
    {
        [Serializable]
        public class ShootTargetInfo
        {
            public string Name;
            public int TargetId;
            public Transform TargetPrefab;
        }

        public ShootTargetInfo[] TargetRegistrations;

        public ShootTargetInfo GetTarget(int id)
        {
            return TargetRegistrations.Where(x => x.TargetId == id).FirstOrDefault();
        }

    }
}
