/*
 * Alerts zombies to a sound by messaging every root object tagged "zombie" whose colliders lie
 * within 15 units of the given point.
 */
using UnityEngine;

public class ActivateZombies : MonoBehaviour {
	public ActivateZombies(){

	}
	void Awake(){

	}

	void Start () {
		
	}

	public void alertZombies(Vector3 center){
		Collider[] hitColliders = Physics.OverlapSphere(center,15.0f);//hit zombies within certain range to sound
		for(int i =0;i<hitColliders.Length;i++){
			// Uses the root's tag, so child colliders count; several colliders mean repeated
			// messages.
			if(hitColliders[i].gameObject.transform.root.tag.Contains("zombie")){
				hitColliders[i].gameObject.transform.root.SendMessage("alertNearBySound");
			}
		}
	}
}
