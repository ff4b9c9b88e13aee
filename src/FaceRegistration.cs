/*
 * Component holding one face texture, looked up by its GameObject's name.
 */
using UnityEngine;

public class FaceRegistration : MonoBehaviour {

    public Texture2D FaceTexture;
}
