/*
 * On Santa's death, replaces the NPC with a laughing Santa and a Krampus at the same position and
 * rotation, then runs three timers from Update. Over 5 seconds Krampus grows from zero and follows
 * Santa's position. Over 3.2 seconds Santa shrinks away. Over 4.5 seconds the ambient lights dim
 * while the Krampus lights brighten. AmbientLightFader gathers the Light of each SceneAmbientLight
 * and sets it as a fraction of a shared ambient amount.
 */
using System;
using BelveRio.Core;
using UnityEngine;
using System.Collections.Generic;

namespace Selnetor
{
    public class SantaDeathHandler : NpcDeathHandler
    {
        public Transform KrampusPrefab;
        public Transform ExplosionPrefab;
        public Transform SantaLaughingPrefab;

        /// <summary>
        /// Kept inactive at zero intensity until OnDied. From there, lightTimer ramps them up to
        /// KrampusLightIntensity.
        /// </summary>
        public Light[] KrampusLights;
        public float KrampusLightIntensity = 3.84f;

        private NpcCore Npc;
        private Transform krampus;
        private Transform santa;

        private ActionTimer krampusTimer;
        private ActionTimer santaTimer;
        private ActionTimer lightTimer;

        /// <summary>
        /// Prefab scales captured at spawn. They are the end point of Krampus's growth and the
        /// start point of Santa's shrink.
        /// </summary>
        private Vector3 _krampusScale;
        private Vector3 _santaScale;

        private AmbientLightFader AmbientControl;

        private void Start()
        {
            // Ambient lights are collected once here, so lights created later are not faded.
            AmbientControl = new AmbientLightFader();
            AmbientControl.Init();

            // When the hero dies, SetLightRatio(1) brings the ambient lights back up to
            // AmbientAmount.
            PlayerUtility.Hero.Died += Hero_Died;

            // This handler ends the NPC itself, with SuperExpire, when the Krampus timer fires.
            ExpireNPC = false;
            foreach (var l in KrampusLights)
            {
                l.gameObject.SetActive(false);
                l.intensity = 0;
            }
        }

        private void Hero_Died(object sender, EventArgs e)
        {
            AmbientControl.SetLightRatio(1);
        }

        private void Update()
        {
            // Each timer is ticked only while it is enabled. The null checks cover the frames
            // before OnDied creates the timers.
            if (krampusTimer != null && krampusTimer.Enabled)
            {
                krampusTimer.Update();
                // Krampus is moved onto the laughing Santa's position each frame while it grows.
                krampus.transform.position = santa.position;
                krampus.localScale = Vector3.Lerp(Vector3.zero, _krampusScale, krampusTimer.Ratio);
            }
            if (santaTimer != null && santaTimer.Enabled)
            {
                santaTimer.Update();
                santa.localScale = Vector3.Lerp(_santaScale, Vector3.zero, santaTimer.Ratio);
            }
            if (lightTimer != null && lightTimer.Enabled)
            {
                lightTimer.Update();
                // Both use the same ratio. With the defaults, at 0.5 the ambient lights are at 0.1
                // and the Krampus lights at 1.92.
                AmbientControl.SetLightRatioDark(lightTimer.Ratio);
                foreach (var l in KrampusLights)
                {
                    l.intensity = Mathf.Lerp(0, KrampusLightIntensity, lightTimer.Ratio);
                }
            }
        }

        public override bool OnDied(global::BelveRio.Core.NpcCore npc)
        {
            Npc = npc;
            santa = Instantiate(SantaLaughingPrefab, transform.position, transform.rotation) as Transform;
            krampus = Instantiate(KrampusPrefab, transform.position, transform.rotation) as Transform;
            _krampusScale = krampus.localScale;
            // Krampus starts at zero scale, so it grows out of the spot where Santa died.
            krampus.localScale = Vector3.zero;


            // If the Krampus prefab carries a PlayerDeathAmbientLightRestore, it is given this
            // handler's Krampus lights.
            var playerRestore = krampus.GetComponent<PlayerDeathAmbientLightRestore>();
            if (playerRestore != null)
            {
                playerRestore.Otherlights = this.KrampusLights;
            }


            Instantiate(ExplosionPrefab, transform.position, transform.rotation);

            _santaScale = santa.localScale;

            // Each callback sets the exact end value that its lerp moves toward.
            krampusTimer = new ActionTimer(5, () =>
            {
                krampus.localScale = _krampusScale;

                // SuperExpire and removing the Santa copy both wait until Krampus has fully grown.
                Npc.SuperExpire();
                Destroy(santa.gameObject);
            });

            santaTimer = new ActionTimer(3.2f, () =>
            {
                santa.localScale = Vector3.zero;
            });

            lightTimer = new ActionTimer(4.5f, () =>
            {
                AmbientControl.SetLightRatio(0);
                foreach (var l in KrampusLights)
                {
                    l.intensity = KrampusLightIntensity;
                }
            });


            foreach (var l in KrampusLights)
            {
                l.gameObject.SetActive(true);
            }

            krampusTimer.Start();
            santaTimer.Start();
            lightTimer.Start();

            // The original NPC is hidden by zero scale and disabled renderers instead of being
            // deactivated.
            npc.transform.localScale = Vector3.zero;

            foreach (var r in Npc.Renderers)
            {
                r.enabled = false;
            }

            // Returns true, unlike the base handler's false.
            return true;
        }
    }


    /// <summary>
    /// Init must run before either setter. Until then the list is empty and both setters do
    /// nothing.
    /// </summary>
    public class AmbientLightFader
    {
        private SceneAmbientLight[] AmbientLights;

        private List<Light> lights = new List<Light>();

        /// <summary>
        /// Static, so one value is shared by every fader. It is the intensity for full ambient
        /// light.
        /// </summary>
        public static float AmbientAmount = 0.2f;

        public void Init()
        {
            AmbientLights = GameObject.FindObjectsOfType<SceneAmbientLight>();

            foreach (var al in AmbientLights)
            {
                lights.Add(al.GetComponent<Light>());
            }
        }

        public void SetLightRatio(float ratio)
        {
            foreach (var light in lights)
            {
                // Ratio 1 gives AmbientAmount, 0 gives darkness and 0.5 gives 0.1. Mathf.Lerp
                // clamps ratios outside 0 to 1.
                light.intensity = Mathf.Lerp(0, AmbientAmount, ratio);
            }
        }

        public void SetLightRatioDark(float ratio)
        {
            foreach (var light in lights)
            {
                // Mirror of SetLightRatio: ratio 0 gives full ambient light and ratio 1 gives
                // darkness.
                light.intensity = Mathf.Lerp(AmbientAmount, 0, ratio);
            }
        }
    }
}
