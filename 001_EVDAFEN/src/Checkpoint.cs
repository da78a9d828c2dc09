/*
 * When the player enters, records the vessel's checkpoint at this z. While the shield booster is
 * active, it shows its child shield only when the checkpoint is about to come on screen and the
 * vessel has no shield.
 */
using UnityEngine;

public class Checkpoint : Entity
{
    
    private Shield shield;
    private float _z;
    
    void Start()
    {
        shield = GetComponentInChildren<Shield>();
        _z = transform.position.z;
    }
	
    void Update()
    {
        if (shield == null || !World.vessel.ShieldBooster)
			return;
        
        if (World.IsAboutToShowOnScreen(_z, 30) && !World.vessel.HaveShield)
            shield.Show();
        else
            shield.Hide();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Player"))
            return;

        World.vessel.TriggerCheckpoint(transform.position.z);
    }

}
