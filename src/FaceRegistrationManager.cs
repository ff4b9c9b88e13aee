/*
 * On Start, caches every active FaceRegistration in the scene, and GetFace then finds one by
 * GameObject name, ignoring case.
 */
using UnityEngine;
using System.Linq;

public class FaceRegistrationManager : MonoBehaviour {

    FaceRegistration[] RegisteredFaces;

    public FaceRegistration GetFace(string name)
    {
        // Before Start has run, nothing is cached and every lookup returns null.
        if(RegisteredFaces == null) { return null; }
        return RegisteredFaces.Where(f => f.name.Equals(name, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
    }

    public void Start()
    {
        RegisteredFaces = FindObjectsOfType<FaceRegistration>();
    }
}
