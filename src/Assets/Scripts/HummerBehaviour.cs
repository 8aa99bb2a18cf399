/*
 * Drives an enemy vehicle that circles the world origin, which the code treats as the player's
 * position: distances are measured by position magnitude, and shots aim at Vector3.zero. Awake
 * caches the player components and deactivates the object; each OnEnable resets health, creates
 * fresh dust and smoke effects and starts Think, which alternates random moves with occasional
 * shots. ApplyDamage adds smoke below half health and calls Die at zero, which runs the explosion
 * sequence and returns the object to the level's hummer pool. Update keeps both effects following
 * the vehicle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class HummerBehaviour : MonoBehaviour {

	public float health = 5000;

	public float maxDistToPlayer = 40;
	public float maxRadialMove = 45;
	public float maxShootDamage = 65;
	public float minDistToPlayer = 30;
	public float minRadialMove = 20;
	public float minShootDamage = 30;
	public float rotationSpeed = 3;
	public float runningSpeed = 0.8f;
	public float score = 1000;

	public ParticleSystem dustTrailType;
    public float maxDustTrailAlpha = 0.15f;
	public float maxDustTrailDist = 75;
	public float minDustTrailDist = 40;

	public ParticleSystem smokeType;

	public ParticleSystem explosionType;
	public int maxExplosions = 5;
	public float maxExplosionsDelay = 0.5f;
	public int minExplosions = 2;

	public float maxShotDelay = 3;
	public float minDistToShoot = 40;
	public float minShootDelay = 1;
	public float shootProb = 0.9f;
	public float shootTargetHeight = 0.5f;
	public Vector3 shootPointDelta = new Vector3(0, 1.05f, 2.75f);
	
	private GeneralSettings settings = GeneralSettings.GetInstance();
	
    public bool dead = false;
 	private ParticleSystem dustTrail;
	private float maxHealth;
	 
	private StatsController stats;
	private ParticleSystem smoke;
	
	public
	
	virtual void Awake () {
		// Captures the inspector health before any damage, so each Reset restores the same value.
		maxHealth = health;

		GameObject go = GameObject.Find("Player");
		player = go.GetComponent(typeof(StatusController)) as StatusController;
		stats = go.GetComponent(typeof(StatsController)) as StatsController;
		
		level = ((LevelController[])Object.FindObjectsOfType(typeof(LevelController)))[0];
		
		gameObject.SetActiveRecursively(false);
	}

    public void OnEnable()
    {
        Reset();
        // Think runs until StopAllCoroutines in Die or DieCoroutine halts it.
        StartCoroutine(Think());
    }

    public void Reset()
    {
        dead = false;
        health = maxHealth;

        // Each enable creates new trail and smoke instances; DieCoroutine destroys them before the
        // object is unspawned.
        dustTrail = Instantiate(dustTrailType, transform.position, transform.rotation) as ParticleSystem;

        Vector3 smokePosition = transform.position + new Vector3(0, 1, 0);
        smoke = Instantiate(smokeType, smokePosition, smokeType.transform.rotation) as ParticleSystem;
    }
	
	public void OnDestroy() {
		Object.Destroy(dustTrail);
	}
	
	public IEnumerator Think () {
		while (true) {
	        yield return StartCoroutine(MoveTo(NextTargetPosition()));

	        if (transform.position.magnitude < minDistToShoot && Random.value < shootProb) {
	            yield return StartCoroutine(Shoot());
            }
	        // Waits one frame even when MoveTo and Shoot finish at once, so the loop never repeats
	        // within a single frame.
	        yield return null;
		}
	}
	
	public void Update() {
 		dustTrail.transform.position = transform.position;
		dustTrail.transform.rotation = trailRotation;
        // Color is a struct, so it is copied, changed and assigned back for the new alpha to take
        // effect.
        Color color = dustTrail.startColor;

        color.a = trailAlpha;
        dustTrail.startColor = color;
         

        smoke.transform.position = transform.position;
	}
	
	public IEnumerator HeadTo(Quaternion to) {
		// Turns rotationSpeed degrees per frame, not per second, and stops once within
		// rotationSpeed degrees of the goal without snapping to it.
		while (Quaternion.Angle(transform.rotation, to) > rotationSpeed) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, to, rotationSpeed);
			yield return null;
		}
	}

	public IEnumerator MoveTo (Vector3 to) {
		float linealDelta = 0;
		animation.CrossFade("move");
		Vector3 lookVector = to - transform.position;
		// Flipping x and z makes the vehicle look along the reverse of its horizontal path; a
		// target 10 units along +x gives a look vector of (-10, 0, 0).
		lookVector.x *= -1;
		lookVector.z *= -1;
		
		yield return StartCoroutine(HeadTo(Quaternion.LookRotation(lookVector)) );

		dustTrail.Play();
		
		while (Vector3.Distance(transform.position, to) > 0.1f) {
            Debug.DrawLine(transform.position + Vector3.up*0.5f, to, Color.red);
			linealDelta = runningSpeed * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, to, linealDelta);
			yield return null;
		}

		dustTrail.Stop();
	}
	
	public IEnumerator Shoot () {
		yield return StartCoroutine(HeadTo(Quaternion.LookRotation(Vector3.zero - transform.position)));
		
		yield return new WaitForSeconds(Random.Range(minShootDelay, maxShotDelay));
		animation.Play("shoot");
		// Damage lands 80% of the way through the shoot clip.
		yield return new WaitForSeconds(animation["shoot"].length * 0.8f);

		player.ApplyDamage(shootDamage, transform.position);

		animation.Play("move");
	}
	
	public bool isPlayerSeeingMe () {
		Vector3 me = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 toTransform = player.transform.InverseTransformPoint(transform.position);
		
		float angle = Quaternion.Angle(Quaternion.LookRotation(me), player.transform.rotation);
		
		
		float maxAngle = player.gameObject.camera.fieldOfView * 1.05f;
		// When the vehicle lies on the player's left (negative local x), the angle is mirrored.
		// The vehicle counts as seen if the angle is at most maxAngle or at least 360 − maxAngle.
		angle = toTransform.x < 0 ? 360-angle : angle;

		return 
			!(angle > maxAngle) ||
			!(angle < 360 - maxAngle);
	}
	
	public void	Die (float damage) {
		if (!dead) {
			// These checks use only the final hit's damage: below 90 reports one achievement, 100
			// to 499 the other, and 90–99 or 500 and up report neither.
			if (damage < 90)
				stats.ReportTankAKAchievement();

			if (damage >= 100 && damage < 500)
				stats.ReportTankMGAchievement();

			player.ReportDestroyedTank();

			audio.Stop ();
			dead = true;

			// Stops Think, MoveTo and Shoot so a dead vehicle neither moves nor deals damage.
			StopAllCoroutines();
			StartCoroutine(DieCoroutine());
		}	
	}

	public IEnumerator DieCoroutine() {
		player.Scores((int)score);

		dustTrail.Stop();
		
		StartCoroutine(Explode());
		yield return new WaitForSeconds(smoke.duration*1.5f);
		
		float auxTime = Time.timeSinceLevelLoad;
		
		// Keeps the wreck while the player looks at it, but for no more than 8 seconds.
		while (isPlayerSeeingMe() && Time.timeSinceLevelLoad - auxTime < 8) {
			yield return null;
		}
		
		Destroy(smoke.gameObject);
		Destroy(dustTrail.gameObject);
		StopAllCoroutines();
		level.hummerPool.Unspawn(gameObject);
	}

	public IEnumerator Explode () {
		// The integer Random.Range excludes its maximum, so the defaults give 2 to 4 explosions.
		int remainingExplosions = Random.Range(minExplosions, maxExplosions);

		while (remainingExplosions > 0) {
			// The cross product gives an offset perpendicular to the random direction, scaled by
			// 65% of the collider's extents.
			Vector3 position = transform.position + Vector3.Cross(Random.onUnitSphere, collider.bounds.extents * 0.65f);
			ParticleSystem explosion = Instantiate(explosionType, position, explosionType.transform.rotation) as ParticleSystem;

            AudioSource explosionSound = (AudioSource) explosion.GetComponent(typeof(AudioSource));
            explosionSound.mute = !settings.IsAudioEnabled;

			explosion.transform.localScale = explosion.transform.localScale*1.5f;
			
			Destroy(explosion.gameObject, explosion.duration);
			remainingExplosions--;
			yield return new WaitForSeconds(Random.Range(0, maxExplosionsDelay));
		}
	}

	public Quaternion trailRotation {
		get {
			return Quaternion.LookRotation(transform.rotation * (Vector3.forward * (-1)));
		}
	}

	public float trailAlpha {
		get {
            float dist = transform.position.magnitude;
			// With the defaults, alpha is 0.15 up to 40 units and 0 from 75 units on. At 57.5
			// units it is (1 − 17.5/35) × 0.15 = 0.075.
			return 
                dist >= maxDustTrailDist ? 0 : 
				    dist <= minDustTrailDist ? maxDustTrailAlpha :
					(1 - (dist - minDustTrailDist) / (maxDustTrailDist - minDustTrailDist)) * maxDustTrailAlpha;
		}
	}

	public float distanceToPlayerFactor {
		get {
			// Not clamped: 30 units gives 0, 40 gives 1 and 35 gives 0.5.
			return (transform.position.magnitude - minDistToPlayer) / (maxDistToPlayer - minDistToPlayer) ;
		}
	}
	
	public float shootDamage {
		get {
			// Damage grows with distance. At 35 units the defaults give 35 × 0.5 + 30 = 47.5.
			return (maxShootDamage - minShootDamage)*distanceToPlayerFactor + minShootDamage;
		}
	}

	public Vector3 NextTargetPosition () {
		// Picks a turn of 20° to 45° either way with equal chance.
		float angle = 
			Random.value <= 0.5f? 
				Random.Range (minRadialMove, maxRadialMove):
				Random.Range(-maxRadialMove, -minRadialMove);
		float dist = Random.Range (minDistToPlayer, transform.position.magnitude);
		// Rotates the current position about world up, then rescales it. From (0, 0, 50) with a
		// 30° turn and a distance of 40, the target lies 40 units from the origin, 30° around.
		return (Quaternion.AngleAxis(angle, Vector3.up) * transform.position).normalized * dist;
	}
	
	public virtual void ApplyDamage(float damage) {
		health -= damage;

		// Smoke starts the first time health falls below half and isn't restarted while it plays.
		if (health < maxHealth / 2 && !smoke.isPlaying)
			smoke.Play ();
		if (health <= 0)
			Die(damage);
	}
}
