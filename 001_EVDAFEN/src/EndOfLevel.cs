/*
 * When a player that is not falling enters, this plays the end sound and shows the localized
 * completion message. It calls World.TriggerEndOfLevel three seconds later, and does all this only
 * once per instance.
 */
using EVDAFEN;
using UnityEngine;

public class EndOfLevel : Entity
{
    public AudioClip Sfx;

    private bool hasTriggered;

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Player"))
            return;
		
		// A falling vessel is rejected before hasTriggered is set, so a later entry can still
		// complete the level.
		if (World.vessel.IsFalling)
			return;

        if (hasTriggered) return;
        hasTriggered = true;

        EVDAFEN.Audio.Play("endoflevel", Sfx);

        World.hud.ShowMessage("Level complete".Localize().ToUpper(), false);

        Invoke("TriggerEnd", 3f);
    }

    private void TriggerEnd()
    {
        World.TriggerEndOfLevel();
    }
}
