/*
 * Spins an optional model and, on trigger contact, sends PlayerPowerUp for the object named Hero,
 * or NpcPowerUp with the object for anything tagged NPC, to this object's own components.
 */
using UnityEngine;

namespace BelveRio.Core
{
    public class PowerUpTrigger : MonoBehaviour
    {
        public Transform Model;
        public void Update()
        {
            if(Model != null)
            {
                // Two degrees per frame, so the spin rate follows frame rate.
                Model.transform.Rotate(0.0f, 2.0f, 0.0f);
            }
        }
        public void OnTriggerEnter(Collider col)
        {
            if (col.gameObject != null)
            {
                if (col.gameObject.name == "Hero")
                {
                    SendMessage("PlayerPowerUp");
                    return;
                }
                
                if (col.gameObject.tag == "NPC")
                {
                    SendMessage("NpcPowerUp", col.gameObject);
                }


            }
        }
        
    }
}
