/*
 * Drives a story character's own colors and its head turning. Start gives each renderer its own
 * material copy, collects nearby DynamicCharacter objects and starts a timer that picks a look
 * target at random intervals. Each Update re-tints materials only when a color field has changed.
 * It then turns the head a small yaw step toward the sampled target and clamps the local yaw out
 * of the back arc. Look targets cycle between the camera and each nearby character, with distance
 * limits deciding when the camera wins, and while text is showing the camera is always the target.
 */
using System.Linq;
using System;
using BelveRio.Core;
using System.Collections.Generic;
using UnityEngine;
using Selnetor;

public class StoryCharacterBase : MonoBehaviour {
    /// <summary>
    /// Last color applied to each renderer group. These start as clear black, so the white defaults
    /// differ and are applied on the first Update after Start.
    /// </summary>
    private Color _setFaceColor;
    private Color _setSkinColor;
    private Color _setClothesColor;

    public string Name = string.Empty;
    public int CharacterID;
    public Color FaceColor = Color.white;
    public Color SkinColor = Color.white;
    public Color ClothesColor = Color.white;
    public MeshRenderer Head;
    public MeshRenderer Face;
    public MeshRenderer[] SkinRenderers;
    public MeshRenderer[] ClothesRenderers;
    public Transform HeadTransform;
    public Transform HeadForwardTransform;
    public Transform HeadRightTransform;
    public Transform CharacterFront;

    /// <summary>
    /// Limits on the head's local yaw, in degrees, on Unity's 0 to 360 euler scale: from 0 in front
    /// the head turns up to yRangeLow one way and back to yRangeHigh (280 being -80) the other.
    /// </summary>
    public float yRangeLow = 70;
    public float yRangeHigh = 280;

    /// <summary>
    /// Interpolation factor used each frame toward the next yaw step.
    /// </summary>
    public float headMoveSpeed = 0.04f;

    /// <summary>
    /// Within this camera distance the camera wins over a nearby character; beyond
    /// neverLookAtCamDistance a nearby character is chosen when there is one.
    /// </summary>
    public float alwaysLookAtCamDistance = 14;
    public float neverLookAtCamDistance = 20;

    private bool hasStarted;
    private ActionTimer PlayerSampleTimer;
    private Vector3 SampledPlayerPosition;
    private List<DynamicCharacter> nearbyCharacters = new List<DynamicCharacter>();
    /// <summary>
    /// Index of the next nearby character to consider; -1 gives the camera a turn.
    /// </summary>
    private int nearbyCharacterIndex;

    // Use this for initialization
    void Start() {
        // Materials are copied before any tint, so that SetModelColor changes only this character.
        SetUniqueMaterials(SkinRenderers);
        SetUniqueMaterials(ClothesRenderers);
        SetUniqueMaterials(Face);
        // The callback picks a new target and restarts the timer, so a target is chosen every 1.6
        // to 6 seconds, with the interval fixed here.
        PlayerSampleTimer = new ActionTimer(UnityEngine.Random.Range(1.6f, 6f), new ActionTimer.TimerExpireDelegate(() => {
            DetermineLookTarget();
            PlayerSampleTimer.Reset();
            PlayerSampleTimer.Start();
        }));
        PlayerSampleTimer.Start();
        // The nearby list is built once here, before the first look target is chosen.
        FindNearByCharacters();
        hasStarted = true;
        DetermineLookTarget();
    }

    public void DetermineLookTarget() {
        bool lookAtPlayer = false;
        float playerDist = Vector3.Distance(HeadTransform.position, Camera.main.transform.position);
        float otherDist = 0;
        // Example: with two nearby characters and the index at 2, a camera 10 units away sets it
        // to -1 so the camera comes next, while one 25 units away restarts at the first character.
        if (nearbyCharacterIndex >= nearbyCharacters.Count) {
            nearbyCharacterIndex = playerDist > neverLookAtCamDistance ? 0 : -1;
        }
        // With no nearby characters the camera is chosen whatever its distance.
        if (nearbyCharacterIndex == -1 || nearbyCharacters.Count == 0) {
            lookAtPlayer = true;
        }
        if (!lookAtPlayer) {
            otherDist = Vector3.Distance(HeadTransform.position, nearbyCharacters[nearbyCharacterIndex].transform.position);
            // Example: camera 16 units away, character 12 away: 16 < 12 and 16 < 14 are both
            // false, so the character is looked at.
            lookAtPlayer = (playerDist < otherDist || playerDist < alwaysLookAtCamDistance) && playerDist < neverLookAtCamDistance;
        }
        if (lookAtPlayer) {
            SampledPlayerPosition = Camera.main.transform.position;
        } else {
            SampledPlayerPosition = nearbyCharacters[nearbyCharacterIndex].transform.position;
        }
        // Advancing after every pick cycles through the camera slot and each nearby character in
        // turn.
        nearbyCharacterIndex++;
    }


    protected void FindNearByCharacters() {
        var distanceCheck = 20f;

        // Collects every DynamicCharacter in the scene within 20 units of this object, skipping
        // any that equals this.
        DynamicCharacter[] allCharacters = FindObjectsOfType<DynamicCharacter>();
        foreach (var item in allCharacters) {
            if (item.Equals(this)) {
                continue;
            }
            float dist = Vector3.Distance(item.transform.position, transform.position);
            if (dist < distanceCheck) {
                nearbyCharacters.Add(item);
            }
        }
    }

    private Vector3 ClampHeadRotation(Vector3 rotation) {
        var x = rotation.x;
        var y = rotation.y;
        var z = rotation.z;
        // Example with defaults: middle is 175, so a yaw of 120 snaps to 70 and 200 snaps to 280,
        // while 30 or 300 are kept.
        var middle = (yRangeLow + yRangeHigh) / 2;
        if (y > yRangeLow && y <= middle) {
            y = yRangeLow;
        }
        if (y < yRangeHigh && y > middle) {
            y = yRangeHigh;
        }
        return new Vector3(x, y, z);
    }

    public Quaternion DetermineTurnForLook(Vector3 pos, float turnSpeed, float threshold) {

        // Directions are flattened to the horizontal plane so only yaw is compared, and the target
        // direction comes from SampledPlayerPosition.
        Vector3 headForward = FlattenVector(GetHeadForward());
        Vector3 headRight = FlattenVector(GetHeadRight());
        Vector3 HeadToCameraTarget = FlattenVector(GetHeadCamera());
        float rightDistance = Vector3.Distance(HeadToCameraTarget, headRight);
        float leftDistance = Vector3.Distance(HeadToCameraTarget, -headRight);
        float forwardDistance = Vector3.Distance(HeadToCameraTarget, headForward);

        // Identity means the target is within threshold of straight ahead; the caller reads it as
        // no turn.
        if (forwardDistance <= threshold) {
            return Quaternion.identity;
        }

        // Otherwise the head yaws by turnSpeed toward whichever of its right or left sides is
        // nearer the target.
        if (leftDistance > rightDistance) {
            return Quaternion.Euler(new Vector3(0, turnSpeed, 0));
        }
        return Quaternion.Euler(new Vector3(0, -turnSpeed, 0));
    }

    private void Update() {
        // Colors are applied only after Start has made the per-instance materials.
        if (hasStarted) {
            SetModelColor(FaceColor, ref _setFaceColor, Face);
            SetModelColor(SkinColor, ref _setSkinColor, SkinRenderers);
            SetModelColor(ClothesColor, ref _setClothesColor, ClothesRenderers);
        }
        PlayerSampleTimer.Update();
        // While text is shown the head follows the camera, overriding the timer's choice.
        if (TextDisplayStoryPart.IsShowing) {
            SampledPlayerPosition = Camera.main.transform.position;
        }
        var lookAtRotation = DetermineTurnForLook(Camera.main.transform.position, 8f, 0.07f);
        if (lookAtRotation != Quaternion.identity) {
            // The step is applied relative to the current rotation, then eased 4 percent of the
            // way, roughly 0.3 degrees of an 8 degree step per frame with defaults.
            lookAtRotation = HeadTransform.rotation * lookAtRotation;
            HeadTransform.rotation = Quaternion.Lerp(HeadTransform.rotation, lookAtRotation, headMoveSpeed);
            // The clamp is applied after turning, on local angles, so the yaw stays out of the
            // arc behind, between yRangeLow and yRangeHigh.
            HeadTransform.localRotation = Quaternion.Euler(ClampHeadRotation(HeadTransform.localRotation.eulerAngles));
        }
    }
    private Vector3 GetHeadCamera() {
        return Vector3.Normalize(SampledPlayerPosition - HeadTransform.position);
    }
    private Vector3 GetHeadRight() {
        return Vector3.Normalize(HeadRightTransform.position - HeadTransform.position);
    }
    private Vector3 GetHeadForward() {
        return Vector3.Normalize(HeadForwardTransform.position - HeadTransform.position);
    }
    private Vector3 FlattenVector(Vector3 vec) {
        return new Vector3(vec.x, 0, vec.z);
    }

    public void SetFaceTexture(string faceName) {

        // Leaves the texture unchanged when no manager, registration or texture is found.
        FaceRegistrationManager faceManager = FindObjectOfType<FaceRegistrationManager>();
        if (faceManager != null) {
            FaceRegistration faceReg = faceManager.GetFace(faceName);
            if (faceReg != null && faceReg.FaceTexture != null) {
                Face.material.mainTexture = faceReg.FaceTexture;
            }
        }
    }

    /// <summary>
    /// Only the last material slot of each renderer is replaced, with a new Material built from its
    /// shared material.
    /// </summary>
    public void SetUniqueMaterials(params MeshRenderer[] renderers) {
        foreach (var item in renderers) {
            // materials hands back a copy of the array, so the new material goes in through its setter.
            var materials = item.materials;
            int index = materials.Length - 1;
            materials[index] = new Material(item.sharedMaterials[index]);
            item.materials = materials;
        }
    }

    public void SetModelColor(Color color, ref Color currentColor, params MeshRenderer[] renderers) {
        // Work is skipped when the color matches the last one applied. Only the last material slot
        // is tinted, the one SetUniqueMaterials made unique.
        if (renderers != null && renderers.Length > 0 && currentColor != color) {
            foreach (var item in renderers) {
                int index = item.materials.Length - 1;
                item.materials[index].color = color;
            }
            currentColor = color;
        }
    }
}
