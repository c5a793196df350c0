using UnityEngine;

public class tunneler_segment : ZombieBase_NoPathing
{
	[HideInInspector]
	public int MaxHealth;
	public Transform SegmentToFollow;
	float distFromLeader;
	public tunneler_segment HeadObject;
	[HideInInspector]
	public TunnelerScript TunnelerParent;
	public bool isCustomScene;
	public AudioSource Audio;
	public AudioClip MusicClip;
	public GameObject SpittleProjectile;	//Make sure you reference the network projectile and not the local one.
	public GameObject DustEffect;
	public GameObject ExplosionEffect;
	public GameObject Wormhole;
	public AudioClip[] BoulderExplosionSFX;
	public AudioClip[] ScreamSFX;
	public AudioClip[] SpawningEventSFX;

	public int Damage = 20;

	public bool isHead;

	[HideInInspector]
	public int TunnelerSegmentIndex = -1;
	public Transform[] archArray;
	PlayerMovement[] playerList;
	int curWaypointIndex;
	float Timer;

	Vector3 customStartPos = Vector3.zero;
	public float customSceneRandRange = 40f;

	float ShakeIntensity = 0.4f;
    float ShakeDecay = 0.004f;

	GameObject DustEffectInst;
	GameObject ExplosionEffectInst;

	public float speed = 22f;
	float zeroY;
	bool bStartEvent = true;
	bool bPlayExplosionOnce = true;

	bool isStopped = false;
	bool bLeapingTowards = false;
	float distFromFirstToLastXZ;

	bool firstTime = true;
	float startTimeForCompletion;
	bool startTimerOnce = true;
	float timeForCompletion;

	float oldCamDist;
	float changeCamDistTo = 19f;
	RotateCam camScript;

	float timeOfLastRPCSyncCall;

	float RPCSyncCallsPerSecond = 20f;
	[HideInInspector]
	public Vector3 nextNetPos;
	[HideInInspector]
	public Quaternion nextNetRot;
	[HideInInspector]
	public bool hardSetOnce = true;

	void Start()
	{
		turretTargetable = false;

		// The parent's start position anchors both the custom-scene spawn area and later random
		// jumps; read before the parent is moved below.
		customStartPos = transform.parent.position;
		// The parent's Y here is the ground plane; positions at or below zeroY - 3 count as
		// underground for the stop and scream checks.
		zeroY = transform.parent.position.y;	//This is the initial Y position which all segments should stay at
		if(!isHead)	//wormEnemy_1Head's transform will be the same as the "HEAD" or the frontmost segment in the array of segments
		{
			// Rest distance to the leader, measured once from the scene layout; FixedUpdate uses
			// it as the minimum gap so segments never bunch up.
			distFromLeader = (SegmentToFollow.transform.position - transform.position).magnitude;
		}else
		{
			if(!isCustomScene)
			{
				camScript = (RotateCam)FindObjectOfType(typeof(RotateCam));
				oldCamDist = camScript.Distance;
			}

			//Play SFX FOR FIRST SPAWN
			if(MusicClip)
			{
				AudioSource.PlayClipAtPoint(MusicClip, Vector3.zero);
			}

			// Only the host (or an offline custom scene) picks spawn positions and scales stats;
			// clients get positions through TunnelerSegmentNetSync.
			if(!isCustomScene && !Network.isServer) return;
			//HANDLING SPAWN POSITIONS =D ============================

				if(!zombieMgr)
				{
					playerList = (PlayerMovement[])FindObjectsOfType (typeof(PlayerMovement));
				}else
				{
					playerList = zombieMgr.playersList;
				}

				//Find distance between the first and last point on the arch.
				Vector3 tempFirstPos = archArray[0].position;
				// The second-to-last arch point is the landing spot, so this is the XZ span of one
				// leap, used later to offset the next emergence from a player.
				Vector3 tempSecondPos = archArray[archArray.Length-2].position;
				tempFirstPos.y = 0;	//The reason for this is obvious, we only care the xz distance as the distance the tunneler has to travel, not necessarily the distance across the arch
				tempSecondPos.y = 0;
				distFromFirstToLastXZ = (tempFirstPos - tempSecondPos).magnitude;
				//If TheObjective is an objective controller, update zombie Health and Damage
				if(Objective && Objective.UseTimer)
				{
					//For tunneler, we'll increase Health ever minute its alive by double the amount
					Health += Mathf.CeilToInt(healthToAddPerMinute * 2.0f * Objective.AliveTimer / 60.0f);
					// Example: with damageToAddPerMinute 2 and AliveTimer 150 s, Damage rises by
					// ceil(5.0) = 5.
					Damage += Mathf.CeilToInt(damageToAddPerMinute * Objective.AliveTimer / 60.0f);
				}

				//The spawn position is wherever a random player is, or where the spawner is in the custom scene
				Vector3 spawnPos = Vector3.zero;
				// Leaves the spawn far underground if there is neither a custom scene nor any
				// player.
				spawnPos.y=-100;

				if(isCustomScene)
				{
					spawnPos = customStartPos;
					spawnPos.x += Random.Range(-customSceneRandRange, customSceneRandRange);
					spawnPos.z += Random.Range(-customSceneRandRange, customSceneRandRange);

					spawnPos.y = zeroY + 0.1f;
				}else if(playerList.Length > 0)
				{
					int playerToCenterOn = Random.Range(0, playerList.Length);

					spawnPos = playerList[playerToCenterOn].transform.position;
					spawnPos.y = zeroY + 0.1f;

					// Health scales linearly with extra players: with 4 players and
					// healthToAddPerPlayer 0.5, Health becomes Health * 2.5.
					Health = (int)(Health * (1.0f + (playerList.Length-1) * healthToAddPerPlayer)); 

					//Camera Shake
					for(int i=0; i < playerList.Length; i++)
					{
						playerList[i].ShakeCamera (ShakeIntensity, ShakeDecay);
					}
				}
				DustEffectInst = NetObjMgr.Instantiate(DustEffect.name, spawnPos + Vector3.up, Quaternion.identity);

				transform.parent.position = spawnPos;
				Vector3 tempRot = new Vector3(0, Random.Range(0.0f, 360.0f), 0);
				transform.parent.eulerAngles = tempRot;

			//=======================================================
			MaxHealth = Health;

		}
	}
    
	void FixedUpdate ()
	{
		if(!isCustomScene)	//skip these if condisitons if it's in a custom scene
		{
			// Once stopped, the segment stays stopped; non-head segments stop when the head has
			// stopped and they too are underground at game over.
			if(isStopped || ((isHead || HeadObject.isStopped) && transform.position.y <= zeroY - 3 && Objective.GameOver == true))
			{
				isStopped = true;
				return;
			}
		}

		if(isHead)
		{
		
			//Angle camera a bit
			if(!isCustomScene && Mathf.Abs(camScript.Distance - changeCamDistTo) > 0.1f)
			{
				float diff = changeCamDistTo - camScript.Distance;
				// diff/|diff| is the sign of the gap, so the camera moves at a constant 5 units
				// per second toward 19 and stops within 0.1.
				camScript.Distance += ((diff/Mathf.Abs(diff)) * Time.deltaTime * 5);
			}

			//MUSIC
			if(!Audio.isPlaying)
			{
				// The scream and burst only fire when the clip has ended and the head is above
				// ground, so they repeat once per surfacing.
				if(transform.position.y > zeroY - 3)
				{
					Audio.clip = ScreamSFX[Random.Range(0, ScreamSFX.Length)];
					Audio.Play();

						//Spawning Explosion and Wormhole
						if(Network.isServer)
						{
							Vector3 spawnPos = new Vector3(transform.position.x, zeroY + 0.1f, transform.position.z) + transform.parent.forward * 0.5f;
							TunnelerParent.scrapSpawnPos = spawnPos + transform.parent.forward * 3.5f ;
							ExplosionEffectInst = NetObjMgr.Instantiate(ExplosionEffect.name, spawnPos, Quaternion.identity);
							NetObjMgr.Instantiate(Wormhole.name, spawnPos, Wormhole.transform.rotation);
						}
						//SFX
						AudioSource.PlayClipAtPoint(BoulderExplosionSFX[Random.Range(0, BoulderExplosionSFX.Length)], Vector3.zero);
					
				}
			}

			if(!isCustomScene)
			{
				if(Network.isClient)
				{
					// Clients only blend toward the last synced pose; a lerp factor of 20 *
					// deltaTime closes most of the gap between 20 Hz updates.
					transform.position = Vector3.Lerp(transform.position, nextNetPos, RPCSyncCallsPerSecond * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(transform.rotation, nextNetRot, RPCSyncCallsPerSecond * Time.deltaTime);
					return;
				}

				//This updates more segments to other connected players=============
				if(Time.time - timeOfLastRPCSyncCall > 1.0f/RPCSyncCallsPerSecond)
				{

					// Only the head sends health, so clients see one HP value for the whole worm.
					TunnelerParent.TunnelerSegmentNetSync(transform.position, transform.rotation, TunnelerSegmentIndex);
					TunnelerParent.TunnelerSetNetHP(Health, MaxHealth);
					timeOfLastRPCSyncCall = Time.time;
				}

				//Update Player List
				if(zombieMgr)
				{
					playerList = zombieMgr.playersList;
				}else
				{
					playerList = (PlayerMovement[])FindObjectsOfType (typeof(PlayerMovement));
				}
				//==========================================================================
			}

			//Delta-X != Delta-Speed. =D
			if(startTimerOnce)
			{
				startTimeForCompletion = Time.time;
				startTimerOnce = false;
			}
			Vector3 dest = archArray[curWaypointIndex].position;
			Vector3 direction = dest - transform.position;
			direction = direction.normalized;
			Vector3 tempPos = transform.position;
			tempPos += direction * speed * Time.deltaTime;
			transform.position = tempPos;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 5 * Time.deltaTime);
			
			// Within sqrt(2) units of the waypoint it counts as reached; a speed too high for one
			// step to land inside this radius would overshoot and orbit.
			if( (dest - transform.position).sqrMagnitude < 2)
			{
				// Measures one pass over the arch, once only, so later leaps can lead a moving
				// player by MoveVec * timeForCompletion.
				if(firstTime && (curWaypointIndex == archArray.Length-2))
				{
					firstTime = false;
					timeForCompletion = Time.time - startTimeForCompletion;
				}
				//--------------------------
				
				
				//Spit acid when it's leaping right in front of player (or the closest to that point). 
				if(!isCustomScene && curWaypointIndex == archArray.Length-3 && bLeapingTowards && playerList.Length > 0)
				{
					GameObject tempSpittle = NetObjMgr.Instantiate(SpittleProjectile.name, transform.position, Quaternion.LookRotation(playerList[Random.Range(0,playerList.Length)].transform.position - transform.position));
					tempSpittle.GetComponent<wormProjectile>().WormParent = gameObject;
				}
				
				curWaypointIndex++;
				
				//Rubble spawning & spawn explosion

				TunnelerParent.scrapSpawnPos = new Vector3(transform.position.x, zeroY + 0.1f, transform.position.z) + transform.parent.forward * 4;
				
				if(curWaypointIndex == archArray.Length-2)
				{
					Vector3 spawnPos = new Vector3(transform.position.x, zeroY + 0.1f, transform.position.z);
					TunnelerParent.scrapSpawnPos = spawnPos  - transform.parent.forward * 4 ;
					
					//Spawn Wormhole Gate
					NetObjMgr.Instantiate(Wormhole.name, spawnPos, Wormhole.transform.rotation);
				}
				
				
				// After the last waypoint the cycle restarts and alternates between surfacing
				// under a player and leaping toward one.
				if(curWaypointIndex == archArray.Length)
				{
					curWaypointIndex = 0;
					bLeapingTowards = !bLeapingTowards;
				}
				
				
				//Port Randomly or Target player
				if(curWaypointIndex == 0 )
				{
					if(isCustomScene)
					{
						//Stick to a small radius for custom scenes, otherwise it may go over holes and shit.
						tempPos = customStartPos + new Vector3(Random.Range(-customSceneRandRange, customSceneRandRange), 1.0f, Random.Range(-customSceneRandRange, customSceneRandRange));
						if(bLeapingTowards)
						{
							// Range(0,100) on both axes gives only non-negative X and Z, so the
							// offset direction always falls in one quadrant.
							Vector3 randVec = new Vector3(Random.Range(0,100), 0, Random.Range(0,100));
							randVec = randVec.normalized;

							tempPos += randVec * distFromFirstToLastXZ;
						}
						DustEffectInst = NetObjMgr.Instantiate(DustEffect.name, tempPos, Quaternion.identity);
						transform.parent.transform.position = tempPos;
						Vector3 tempRot = new Vector3(0, Random.Range(0.0f, 360.0f), 0);

						if(bLeapingTowards)
						{
							tempRot.y = Quaternion.LookRotation((customStartPos + new Vector3(Random.Range(-customSceneRandRange, customSceneRandRange), 0, Random.Range(-customSceneRandRange, customSceneRandRange))) - tempPos).eulerAngles.y;
						}

						transform.parent.eulerAngles = tempRot;
					}else if(playerList.Length > 0)
					{
					
						int playerIndex = Random.Range(0, playerList.Length);
						Vector3 tempMoveVec = playerList[playerIndex].MoveVec;
						tempPos = playerList[playerIndex].transform.position;

						if(bLeapingTowards)
						{
							Vector3 randVec = new Vector3(Random.Range(0,100), 0, Random.Range(0,100));
							randVec = randVec.normalized;

							// Places the start a full leap away and shifts it by the player's
							// motion over one leap, so the landing lands near where the player
							// will be.
							tempPos += randVec * distFromFirstToLastXZ + tempMoveVec * (timeForCompletion);
						}else
						{
							tempPos += tempMoveVec;
						}
						DustEffectInst = NetObjMgr.Instantiate(DustEffect.name, tempPos + Vector3.up, Quaternion.identity);
						transform.parent.transform.position = tempPos;
						Vector3 tempRot = new Vector3(0, Random.Range(0.0f, 360.0f), 0);

						if(bLeapingTowards)
						{
							tempRot.y = Quaternion.LookRotation((playerList[playerIndex].transform.position + tempMoveVec * timeForCompletion)- tempPos).eulerAngles.y;
						}

						transform.parent.eulerAngles = tempRot;
							
						//Camera Shake
						for(int i=0; i < playerList.Length; i++)
						{
							if(playerList[i])	//in case the player quit mid segments
								playerList[i].ShakeCamera (ShakeIntensity, ShakeDecay);
						}
					}
				}
			}
		}else
		{

			if(!isCustomScene)
			{
				if(Network.isClient)
				{
					transform.position = Vector3.Lerp(transform.position, nextNetPos, RPCSyncCallsPerSecond * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(transform.rotation, nextNetRot, RPCSyncCallsPerSecond * Time.deltaTime);
					return;
				}

				//This updates more segments to other connected players=============
				if(Time.time - timeOfLastRPCSyncCall > 1.0f/RPCSyncCallsPerSecond)
				{

					TunnelerParent.TunnelerSegmentNetSync(transform.position, transform.rotation, TunnelerSegmentIndex);
					timeOfLastRPCSyncCall = Time.time;
				}
				//==========================================================================
			}
			//Normal Rotating Delta-X = Delta-Speed. =D
			Vector3 direction = SegmentToFollow.position - transform.position;
			direction = direction.normalized;
			Vector3 tempPos = transform.position;
			// Followers move three times the head's speed so they can catch up around curves; the
			// next check clamps them to the rest gap.
			tempPos += direction * speed * 3 * Time.deltaTime;
			
			//Check for stretch limit
			if(((SegmentToFollow.position - tempPos).sqrMagnitude) < (distFromLeader * distFromLeader))
			{
				tempPos = SegmentToFollow.position - direction * distFromLeader;
			}
			
			transform.position = tempPos;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 5 * Time.deltaTime);
		}//END ELSE

		if(HeadObject.Health <= 0)
		{
			if(!isCustomScene)
			{
				// Every segment reports its own death each tick while the head's health is zero.
				TunnelerParent.TunnelerSegmentNetDeath(TunnelerSegmentIndex);
				
				if(isHead)
				{
					for(int i=0; i < playerList.Length; i++)
					{
						if(playerList[i])	//in case the player quit mid segments
							playerList[i].ShowBloodSplat();
					}
				}
			}else
			{
				if(isHead)	//You only get one bounty per tunneler this way
				{
					for(int i=0; i < TunnelerParent.Segments.Length; i++)
					{
						TunnelerParent.Segments[i].ActivateTunnelerSegmentDeath();
					}
				}
			}
		}
	}
    
	void OnTriggerEnter( Collider obj )
	{
		//Check if it is a player
		if(!isCustomScene && obj.tag=="Player" && isHead)
		{
			obj.gameObject.GetComponent<PlayerMovement>().DealDamage( Damage, true, gameObject);
		}
	}
	
	
	public override void DealDamage(int dmg, NetworkViewID player)
	{
		// Damage on any segment counts toward the shared head; the explosion and source flags are
		// copied so the head sees how the hit was dealt.
		HeadObject.isExplosion = isExplosion;
		HeadObject.damageSourceFlags = damageSourceFlags;
		
		
		TunnelerParent.DealDamage(dmg, player);
	}
	
	public void ActivateTunnelerSegmentDeath()
	{
		// Unity's overloaded bool is false once this component is destroyed, so a second call for
		// the same segment returns here.
		if(!this)	return;
		DeadTunnelerSegment deadSegment = GetComponent<DeadTunnelerSegment>();
		
		if(deadSegment)
		{
			// Removes only this component, keeping the object for the dead-segment behaviour; with
			// no such behaviour the whole object is destroyed.
			Destroy (this);
			deadSegment.enabled = true;
			deadSegment.Activate(zeroY, isHead, isCustomScene);
			if(isHead)
			{
				deadSegment.RevertToCamDist (oldCamDist);
			}
		}else
		{
			Destroy(gameObject);
		}
	}
    
}//END ALL
