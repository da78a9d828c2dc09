/*
 * Trigger that shows a random praise message and plays the extra-life sound when a non-falling
 * player enters it. The static lastWellDone records the z of the last trigger that fired, so a
 * trigger fires only if it lies farther along z. Going back or re-entering does nothing.
 */
using UnityEngine;
using AssemblyCSharp;
using EVDAFEN;

public class WellDone : Entity {
  static float lastWellDone = -1;

  private void Awake() 
  {
    // Every instance resets the shared marker in Awake, so loading any WellDone clears it.
    lastWellDone = -1;
  }

  private void OnTriggerEnter(Collider other)
  {
    if (!other.CompareTag("Player"))
    {
      return;
    }

	if (World.vessel.IsFalling) {
		return;
	}
	 
    if (lastWellDone != -1)
    {
    	if (lastWellDone >= transform.position.z)
    	{
      		return;
    	}	
    }
	
	lastWellDone = transform.position.z;
    string message = string.Empty;
    
    // Integer Random.Range excludes the upper bound, giving 0, 1 or 2 with equal chance.
    switch (Random.Range(0,3))
    {
      case 0:
        message = "Excellent!".Localize().ToUpper();
        break;
      case 1:
        message = "Perfect!".Localize().ToUpper();
        break;
      case 2:
        message = "Superb!".Localize().ToUpper();
        break;       
      default:
        message = "Outstanding!".Localize().ToUpper();
        break;       
    }

    World.hud.ShowMessage(message, false);

    Audio.Play("extralife", World.vessel.SfxExtraLife, World.vessel.transform);
  }
}
