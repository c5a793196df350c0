/*
 * Gives the player's OnDrop slot to the nearest drop zone trigger the player is inside. A zone
 * without a holder claims the slot if it is closer than the current holder, which then forgets the
 * player. Leaving releases the slot.
 */
using UnityEngine;

public class DropBase : MonoBehaviour {
	
	
	[HideInInspector]
	public PlayerMovement pm;
	
	void OnTriggerStay(Collider col)
	{
	
		if(col.tag == "Player" && !pm)
		{
			pm = col.gameObject.GetComponent<PlayerMovement>();
			if(pm.OnDrop)
			{
				if((pm.transform.position - this.transform.position).sqrMagnitude < (pm.transform.position - pm.OnDrop.transform.position).sqrMagnitude)
				{
					pm.OnDrop.pm = null;
					pm.OnDrop = this;
				}
				else 
					pm = null;
			}
			else pm.OnDrop = this;
			
			
		}
	
	}
	
	
	void OnTriggerExit(Collider col)
	{
		
		if(col.tag == "Player" && pm && col.transform == pm.transform)
		{
			
			pm.OnDrop = null;
			pm = null;
		}
	
	}
}
