/*
 * Ends the level once the player reaches a point 164 units below this object on z. While the
 * player is inside the trigger, the vessel loses control and is eased toward that point each
 * frame, and it is never allowed past it on z. Within 5 units, a stop sound plays once and two
 * messages and the level end are scheduled.
 */
using UnityEngine;

public class Mainframe : Entity {
  
  public AudioClip Sfx;
  
  private bool _cought=false;
  
  private void OnTriggerStay(Collider other){
    if(!other.CompareTag("Player"))
      return;
      
    World.vessel.AllowedToMove=false;
    Vector3 coll = transform.position + new Vector3(0,0,-164f);
    Vector3 pos = World.vessel.transform.position;
    // Each step closes 20% of the x gap and 8% of the z gap, scaled by deltaTime times 30.
    pos += new Vector3((coll.x-pos.x)*0.2f,0,(coll.z-pos.z)*0.08f) * Time.deltaTime * 30;
    World.vessel.transform.position = pos;
    
    if(pos.z > coll.z){
      World.vessel.transform.position = new Vector3(pos.x,pos.y,coll.z);
    }
    
    if((World.vessel.transform.position-coll).magnitude<5.0f && !_cought){
      _cought=true;
      EVDAFEN.Audio.Play("vesselstop", Sfx);
      Invoke("ShowMessage1", 10.0f/3.0f);
      Invoke("ShowMessage2", 4.5f);
      Invoke("CompleteLevel", 10);
    }
  }
  
  void ShowMessage1(){
    World.hud.ShowMessage(EVDAFEN.LocalizationExtensions.Localize("ENTERING"));
  }
  
  void ShowMessage2(){
    World.hud.ShowMessage(EVDAFEN.LocalizationExtensions.Localize("THE CORE"));
  }

  void CompleteLevel(){
    World.TriggerEndOfLevel();
  }
}
