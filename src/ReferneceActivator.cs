/*
 * Keeps this object active only while its reference count is above zero, and updates visibility on
 * every add and remove.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReferneceActivator : MonoBehaviour {

    public int ActiveReferences { get; private set; }

    public void AddReference()
    {
        ++ActiveReferences;
        gameObject.SetActive(ActiveReferences > 0);
    }

    public void RemoveReference()
    {
        --ActiveReferences;
        gameObject.SetActive(ActiveReferences > 0);
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Re-applies the same rule on every frame while the object is active.
        gameObject.SetActive(ActiveReferences > 0);
	}
}
