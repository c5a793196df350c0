/*
 * Moves the projectile along its forward axis every frame and explodes it once it sinks to ground
 * height, or, on the server, when it touches a player, who takes fixed damage credited to
 * WormParent.
 */
using UnityEngine;

public class wormProjectile : MonoBehaviour {
	[HideInInspector]
	public GameObject WormParent;
	public float speed = 20f;
	public GameObject ExplodeFX;
	int directHitDamage = 15;
	
	Vector3 targetDir;
	float groundHeight;
	
	Transform _transform;
	void Start () 
	{
		_transform = transform;
		
		PlayerSpawnScript pSpawn = (PlayerSpawnScript)FindObjectOfType(typeof(PlayerSpawnScript));
		
		// Ground height is read once, from the player spawn point's Y.
		groundHeight = pSpawn.transform.position.y;
	}

	void Update()
	{
		Vector3 pos = _transform.position;
		pos += _transform.forward * speed * Time.deltaTime;
		_transform.position = pos;

		if(_transform.position.y <= groundHeight)	
		{
			Explode();
		}
	}
	
	//Splat on player and errplode
	void OnTriggerEnter (Collider obj)
	{
		//Checking if Enemy's Hitbox
		if(obj.tag=="Player")
		{
			if(Network.isServer)
			{
				Explode ();
				PlayerMovement player = obj.GetComponent<PlayerMovement>();
				player.DealDamage(directHitDamage, true, WormParent);
			}
		}
	}

	void Explode()
	{
		Vector3 pos = _transform.position;
		// The effect always appears at ground level, even for mid-air hits.
		pos.y = groundHeight;
		
		Instantiate(ExplodeFX, pos, Quaternion.identity);
		Destroy (gameObject);
	}
}
