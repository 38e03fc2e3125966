using UnityEngine;
using System;

/// <summary>
/// This class represents zombies mainly, unlike army men turrets, 
/// zombie has no pre-defined path to move in that is why no path finding class in zombie class thread
/// </summary>
public class ZombieLean : MonoBehaviour {
	
	//Script invoked by headshot/bodyhit
	public float bodyHitXP; //xp add on body hit
	public float headHitXP; //xp add on head shot
	private float hitReward; //Reward given on hit
	private string msg;
	public Transform targetPlayer; //Get the Player
	private vp_FPPlayerDamageHandler playerHealth; //vp_fps player attached script for health bar
	//Check if the zombie is awared of player is close by and provoked
	private bool awared;
	private bool nearByBulletHit;
	private AudioSource audioSource;
	public AudioClip idleSound1;
	public AudioClip idleSound2;
	private AudioClip idleSound;
	public AudioClip awaredSound1;
	public AudioClip awaredSound2;
	private AudioClip awaredSound;
	public AudioClip attackingSound1;
	public AudioClip attackingSound2;
	public AudioClip zombieDiedClip1;
	public AudioClip zombieDiedClip2;

	private Animation animation;
	public float health = 100.0f; //Zombie health
	private CharacterState _characterState; //Zombie moods

	public int smellingPower = 10; //Zombie smells player when player is in this close range
	public int hearingPower = 5; //Zombie hears gunshot when player is in this close range
	public int sight = 15; //Zombie is awared if the target player < sight
	public static string IDLE = "idle";
	public static string IDLE_EATING = "idlefloor";
	public static string IDLE_BREAK = "idlebreak";
	public static string ATTACK1 = "attack1";
	public static string ATTACK2 = "attack2";
	public static string HIT = "hit";
	public static string FALL_DOWN = "falldown";
	public static string DIE = "die";
	public static string GETUP1 = "getup1";
	public static string GETUP2 = "getup2";
	public static string CLIMB = "climb";
	public static string WALK1 = "walk1";
	public static string WALK2 = "walk2";
	public float attackingPower = 10.0f;
	private bool deadAnim;


	//Explosion
	public GameObject headBlood;
	private ParticleSystem headBloodFX;

	//Zombie rotation and move speed
	private Quaternion targetRotation;
	
	public CapsuleCollider bodyCol;
	private bool isGrounded;
	public int timethink;
	public Vector3 targetPosition;
	public float walkSpeed = 10.0f; //Zombie walk speed
	private Vector3 moveDirection;
	private CharacterController characterController;
	private float fallvelocity;
	public float attackRange = 0.5f; //Sure to attach cause zombie to attack
	public float DistanceToGround = 0.1f;
	public float GravityMult = 1f;
	private int wanderingAnim;
	
	public GameObject healthPref;
	public GameObject cashPref;
	public GameObject ammoPref;
	public GameObject grenadePref;
	
	void Awake() 
	{
		animation = transform.FindChild("zombie").GetComponent<Animation>();
		audioSource = GetComponent<AudioSource>();

		// The head blood stays stopped and hidden until a head shot turns it on.
		headBloodFX = headBlood.transform.FindChild("Blood_streak01").particleSystem;
		headBloodFX.Stop();
		headBlood.SetActive(false);
	}
	
	void Start() 
	{
		//Get Player object
		targetPlayer = GameObject.FindGameObjectWithTag("Player").transform;
		// The health handler is read from the root of the object tagged Player.
		playerHealth = targetPlayer.root.gameObject.GetComponent<vp_FPPlayerDamageHandler>();
			
		//Set Idle to default state
		_characterState = CharacterState.Idle;
		hitReward = 0f;
		msg = "+";
		characterController = GetComponent<CharacterController>();
		// Int Range excludes the maximum, so this yields 1 or 2 and each variant gets half the
		// zombies.
		wanderingAnim = UnityEngine.Random.Range(1, 3);
		int rnd = UnityEngine.Random.Range(1, 3);
		if(rnd == 1)
			idleSound = idleSound1;
		else
			idleSound = idleSound2;
		
		rnd = UnityEngine.Random.Range(1, 3);
		if(rnd == 1)
			awaredSound = awaredSound1;
		else
			awaredSound = awaredSound2;
		
		audioSource.volume = 1.0f;
	}
	void Update () 
	{
		// Once the player has no health, only detection, the switch to FallDown and the animation
		// update run.
		if(playerHealth.CurrentHealth <= 0){
			if(_characterState == CharacterState.IdleEating){
			} else {
				lookForPlayer();		
				if(closeEnoughToAttack()){					
					_characterState = CharacterState.FallDown;	
				}
			}
			updateAnimationsSounds();
			return;
		}

		if(health > 0f)
		{
			if(!awared  &&  !nearByBulletHit) 
				zombieWandering();

			lookForPlayer();			

			// A nearby bullet turns the zombie toward the player and makes it aware if the player
			// is within sight.
			if(nearByBulletHit)
			{
				lookTowardsPlayer();
				isPlayerCloseEnough();
			}
			//If Target player is detected...	
			if (isPlayerDetected())
			{
				if(playerIsInSight())
				{
					walkTowardsPlayer();
					if(closeEnoughToAttack()){
						attackPlayer();
					}
				}	
				else{
					_characterState = CharacterState.IdleBreak;
				}
			} 
		} else { 
			if (this._characterState != CharacterState.Dead)
				this._characterState = CharacterState.Die;
		}
		updateAnimationsSounds();
	}

	void LateUpdate ()
	{
		//Reset the gunshot flag every frame, once every zombie has had the chance to hear it
		vp_FPWeaponHandler.isFiring = false;
	}

	void zombieWandering(){
		// timethink counts frames, not seconds. A new point in a square of plus or minus 400 is
		// picked every 100 to 499 frames.
		if (timethink <= 0){
			targetPosition = new Vector3(UnityEngine.Random.Range(-400,400), 0 ,UnityEngine.Random.Range(-400,400));
			timethink = UnityEngine.Random.Range(100, 500);
		} else {
			timethink--;
		}
		isGrounded = GroundChecking();

		// Matching its own height keeps the turn and the walk on the horizontal plane.
		targetPosition.y = transform.position.y;
		Quaternion rotation = Quaternion.LookRotation((targetPosition - transform.position).normalized);
		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 1.0f);
		
		Vector3 direction = (targetPosition - transform.position).normalized;
		moveDirection = Vector3.Lerp(moveDirection, direction, Time.deltaTime * walkSpeed);
		moveDirection.y = fallvelocity;
		characterController.Move (moveDirection * walkSpeed * Time.deltaTime);
		if(characterController.velocity.magnitude > 0) {
			if(wanderingAnim == 1)
				_characterState = CharacterState.Walk1;
			else if(wanderingAnim == 2)
				_characterState = CharacterState.Walk2;
		}
		if(!isGrounded){
			// While airborne, fall speed drops by 90 times GravityMult per second and feeds into
			// the move's Y. On the ground it is back to 0.
			fallvelocity -= 90 * GravityMult * Time.deltaTime;
		} else {
			fallvelocity = 0;
		}

	}

	public bool GroundChecking() {
		if(this.collider){
			if (this.characterController.isGrounded){
				return true;
			} else {
				RaycastHit hit;
				// The ray starts at the collider centre, so DistanceToGround is measured from
				// there plus a 0.1 margin. Without a collider this is always false.
				if(Physics.Raycast(this.collider.bounds.center, -Vector3.up, out hit, this.DistanceToGround + 0.1f)) {
					return true;
				}
			}
		}
		return false;
	}

	private bool playerIsInSight() 
	{
		// Going beyond sight clears awareness, so the zombie must be detected again by smell,
		// gunshot or a nearby hit.
		if(Vector3.Distance(this.targetPlayer.position, transform.position) > sight)
		{
			awared = false;
			return false;
		}
		return true;
	}

	public void Damage(float damage)
	{
		// The incoming damage is scaled by 100 before it is taken from health, so 0.3 costs 30
		// health. Any call here also sets the kill reward to a flat 25, replacing XP built up from
		// body hits.
		damage *= 100;
		health -= damage;
		hitReward = 25;
		GameObject zombieDeath = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		// Each burst is placed half the controller height above the zombie's own Y.
		zombieDeath.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
		GameObject zombieDeath2 = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath2.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
		GameObject zombieDeath3 = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath3.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
		GameObject zombieDeath4 = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath4.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
		GameObject zombieDeath5 = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath5.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
		GameObject zombieDeath6 = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath6.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.characterController.height/2, this.transform.position.z);
	}
	
	
	void updateAnimationsSounds(){
		if(this._characterState == CharacterState.Idle)
		{
			animation.CrossFade(IDLE);
			audioSource.clip = idleSound;
		} else if(this._characterState == CharacterState.Walk1)
		{
			if(!animation.IsPlaying(HIT)) 
			{
				animation.CrossFade(WALK1);
			}
			audioSource.clip = awaredSound;
		} else if(this._characterState == CharacterState.Walk2)
		{
			if(!animation.IsPlaying(HIT))
			{
				animation.CrossFade(WALK2);
			}
			audioSource.clip = awaredSound;
		} else if(this._characterState == CharacterState.Die)
		{
			animation.CrossFade(DIE);
			// Die is handled once and then becomes Dead, so destroy, drops and XP run a single
			// time. Dead returns early below, so the death clip is not replayed.
			this._characterState = CharacterState.Dead;
			int rnd = UnityEngine.Random.Range(1, 3);
			if(rnd == 1)
				audioSource.clip = zombieDiedClip1;
			else
				audioSource.clip = zombieDiedClip2;
			// The object lives 5 more seconds, long enough for the death animation and sound.
			Destroy(gameObject, 5);
			// The drop check reads the kill count before zombieDied reports this kill.
			giveReward();
			deadAnim = true;
			zombieDied();
		} else if(this._characterState == CharacterState.Getup1)
		{
			animation.CrossFade(GETUP1);
		} else if(this._characterState == CharacterState.Getup2) 
		{
			animation.CrossFade(GETUP2);
		} else if(this._characterState == CharacterState.Climb)
		{
			animation.CrossFade(CLIMB);
		} else if(this._characterState == CharacterState.FallDown)
		{
			animation.CrossFade(FALL_DOWN);
			this._characterState = CharacterState.IdleEating;
		} else if(this._characterState == CharacterState.Hit)
		{
			animation.CrossFade(HIT);
			// Hit lasts only one frame as a state. The walk states below skip their crossfade
			// while HIT plays, so the hit animation finishes.
			this._characterState = CharacterState.Walk1;
			audioSource.clip = zombieDiedClip1;
		} else if(this._characterState == CharacterState.IdleBreak)
		{
			animation.CrossFade(IDLE_BREAK);
		} else if(this._characterState == CharacterState.IdleEating)
		{
			animation.CrossFade(IDLE_EATING);
		}else if(this._characterState == CharacterState.Attack1)
		{
			animation.CrossFade(ATTACK1);
			audioSource.clip = attackingSound1;
		} else if(this._characterState == CharacterState.Attack2)
		{
			animation.CrossFade(ATTACK2);
			audioSource.clip = attackingSound2;
		}else if(this._characterState == CharacterState.Dead)
		{
			return;
		} 
		if(!audioSource.isPlaying)
			audioSource.Play();
	}

	//All rewards given after killing zombie, random
	void giveReward()
	{
		if(XP.zombiesKilled > 5){
			// Range gives 1 to 10. Cases 2, 4 and 6 are 10% each, ammo is 20%, and the other 50%
			// drops nothing.
			int rnd = UnityEngine.Random.Range(1, 11);
			switch(rnd){
				case 2:	
					Instantiate(healthPref,
					                             new Vector3(transform.position.x,
					                                         transform.position.y + 1.0f,
					                                         transform.position.z),
					                                         														Quaternion.identity);
					
					break;
				case 4:
					Instantiate(grenadePref,
					                              new Vector3(transform.position.x,
					                                          transform.position.y + 1.0f,
					                                          transform.position.z),
					                                          Quaternion.identity);
					break;
				case 6:
					Instantiate(cashPref,
					                              new Vector3(transform.position.x,
					                                          transform.position.y + 1.0f,
					                                          transform.position.z),
					                                          Quaternion.identity);
					break;
				case 1: case 8:
					Instantiate(ammoPref,
					                              new Vector3(transform.position.x,
					                                          transform.position.y + 1.0f,
					                                          transform.position.z),
					                                          Quaternion.identity);
					break;
			}
		}
	}
	void zombieDied(){
		 targetPlayer.GetComponent<XP>().addXP((int)hitReward);
		 targetPlayer.GetComponent<XP>().zombieKilled();
	}
	
	void lookForPlayer()
	{
		smell();
		hearGunShot();
	}

	void HeadHit(Vector3 point)
	{
		msg = "Head Shot!! +";
		hitReward = headHitXP;
		
		// Only the first lethal hit triggers Die. Later head hits just overwrite the message and
		// reward.
		if(health > 0)
		{
			if(headBlood != null){
				headBlood.SetActive(true);
				headBloodFX.Play();
			}
			health = 0f;
			this._characterState = CharacterState.Die;
		}
		
	}
	//Called at the time of hit
	// Updates the Zombie health
	void BodyHit(Bullet bullet)
	{
		// Body hits add to the reward, while a head hit replaces it with headHitXP. It is cast to
		// int when awarded.
		hitReward += bodyHitXP;
		health -= bullet.bulletStrength;
		GameObject zombieDeath = Instantiate(Resources.Load("Blood_Explosion")) as GameObject;
		zombieDeath.transform.position = bullet.hitPoint;
		
		// A hit that empties health leaves the state alone, so Update switches it to Die.
		if(health > 0)
		{
			_characterState = CharacterState.Hit;
		}
		
	}
	
	//If player is in closeby the zombie is going to follow
	void smell()
	{
		if(!awared && Vector3.Distance(targetPlayer.position, transform.position) < smellingPower)
		{
			// Hit and attack states are left alone so their animations are not cut off. Awareness
			// is still set.
			if(_characterState != CharacterState.Hit && _characterState != CharacterState.Attack1 && _characterState != CharacterState.Attack2){
				_characterState = CharacterState.Walk1;
			}
			awared = true;
		}
	}
	
	//This zombie is aware that player is fired the gun,mostly used when zombies are deep down far away
	//zombie can detect player gunshot, towards to kill
	void hearGunShot()
	{
		if(vp_FPWeaponHandler.isFiring && Vector3.Distance(targetPlayer.position, transform.position) < hearingPower) 
		{
			if(_characterState != CharacterState.Hit && _characterState != CharacterState.Attack1 && _characterState != CharacterState.Attack2)
			{
				_characterState = CharacterState.Walk2;
			}
			this.awared = true;
		}
	}
	
	//Just for enchancement of zombie player target which need to be more specific
	bool isPlayerCloseEnough()
	{
		if(Vector3.Distance(targetPlayer.position, transform.position) < sight)
		{
			awared = true;
			return true;
		}
		return false;
	}
	
	//Check if the zombie is aware of player close by
	bool isPlayerDetected()
	{
		return awared;
	}
	
	//This function will make zombie towards to player
	void lookTowardsPlayer()
	{
		targetRotation = Quaternion.LookRotation(targetPlayer.position - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 1.1f * Time.deltaTime);
	}
	
	//Move towards to player when player is in close proximity
	void moveTowardsPlayer() 
	{
		if(Math.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y)) < 5.0f)
		{
			if(nearByBulletHit)
			{
				nearByBulletHit = false;
			}
			Vector3 direction = (targetPlayer.transform.position - transform.position).normalized;
			moveDirection = Vector3.Lerp(moveDirection, direction, Time.deltaTime * walkSpeed);
			moveDirection.y = fallvelocity;
			characterController.Move (moveDirection * walkSpeed * Time.deltaTime);
		}
	}
	
	void walkTowardsPlayer()
	{
		if(_characterState != CharacterState.Hit && _characterState != CharacterState.Attack1 && _characterState != CharacterState.Attack2) 
		{
			lookTowardsPlayer();
			moveTowardsPlayer();
		}
	}
	
	bool closeEnoughToAttack()
	{
		if(Vector3.Distance(transform.position, targetPlayer.position) < attackRange)
		{
			return true;
		}
		// This also sets Walk1 whenever the player is out of range, which ends any attack state on
		// the next frame unless the zombie is mid-hit.
		if(playerHealth.CurrentHealth > 0 && _characterState != CharacterState.Hit)
		{
			_characterState = CharacterState.Walk1;
		}
		return false;
	}
	
	void attackPlayer()
	{
		if(playerHealth.CurrentHealth > 0){
			print("Attack player");
			targetPlayer.SendMessage("Damage", 0.0005f, SendMessageOptions.DontRequireReceiver);
			_characterState = CharacterState.Attack1;
		}
	}
	
	public void zombieAwared()
	{
		this.awared = true;
	}

	public void alertNearBySound()
	{
		this.nearByBulletHit = true;
	}
}
