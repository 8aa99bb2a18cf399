/*
 * Controls an enemy tank that wanders around the world origin, fires at it, and dies in a short
 * explosion sequence before returning to the level's tank pool. Every distance is measured as the
 * tank position's magnitude, so the origin is the point Shoot aims at. Each activation calls
 * Reset, which creates a new dust trail and smoke effect. It then starts Think, which loops MoveTo
 * on a target from NextTargetPosition, sometimes followed by Shoot. ApplyDamage starts the smoke
 * below half health and calls Die at zero health. Die stops every coroutine and runs DieCoroutine,
 * which also starts Explode.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public partial class TankBehaviour : MonoBehaviour
{
    public float health = 10000f;
    public float maxDistToPlayer = 40f;
    public float maxRadialMove = 45f;
    public float maxShootDamage = 65f;
    public float minDistToPlayer = 30f;
    public float minRadialMove = 20f;
    public float minShootDamage = 30f;
    public float rotationSpeed = 3f;
    public float runningSpeed = 0.8f;
    public float score = 1000f;
    private GeneralSettings settings = GeneralSettings.GetInstance();
    public bool dead;
    public ParticleSystem dustTrailType;
    public float maxDustTrailAlpha = 0.15f;
    public float maxDustTrailDist = 75f;
    public float minDustTrailDist = 40f;
    private ParticleSystem dustTrail;
    public ParticleSystem smokeType;
    public ParticleSystem explosionType;
    public int maxExplosions = 5;
    public float maxExplosionsDelay = 0.5f;
    public int minExplosions = 2;
    public GameObject bulletType;
    public float maxShotDelay = 3f;
    public float minDistToShoot = 40f;
    public float minShootDelay = 1f;
    public float shootProb = 0.9f;
    public float shootTargetHeight = 0.5f;
    public Vector3 shootPointDelta = new Vector3(0f, 1.05f, 2.75f);
    private float maxHealth;
    private StatsController stats;
    private ParticleSystem smoke;

    public TankBehaviour()
    {
		
    }

    public virtual void Awake()
    {
        // The inspector's starting health becomes the value Reset restores on each reuse.
        this.maxHealth = this.health;
        GameObject playerGameObject = GameObject.Find("Player");
        this.player = playerGameObject.GetComponent(typeof(StatusController)) as StatusController;
        this.stats = playerGameObject.GetComponent(typeof(StatsController)) as StatsController;
        this.level = (LevelController)UnityEngine.Object.FindObjectsOfType(typeof(LevelController))[0];
        // Starts inactive, so each pool spawn triggers OnEnable.
        this.gameObject.SetActiveRecursively(false);
    }

    public virtual void OnEnable()
    {
        this.Reset();
        this.StartCoroutine_Auto(this.Think());
    }

    public virtual void Reset()
    {
        this.dead = false;
        this.health = this.maxHealth;
        // The trail and smoke are new instances on every activation, and DieCoroutine destroys
        // them at the end.
        this.dustTrail = ((ParticleSystem) UnityEngine.Object.Instantiate(this.dustTrailType, this.transform.position, this.transform.rotation));
        Vector3 smokePosition = (this.transform.position + new Vector3(0f, 1f, 0f));
        this.smoke = ((ParticleSystem) UnityEngine.Object.Instantiate(this.smokeType, smokePosition, this.smokeType.transform.rotation));
    }

    public virtual void OnDestroy()
    {
        UnityEngine.Object.Destroy(this.dustTrail);
    }

    public virtual IEnumerator Think()
    {
        while (true)
        {
            yield return        this.StartCoroutine_Auto(this.MoveTo(this.NextTargetPosition()))        ;
            // Only tanks closer to the origin than minDistToShoot may fire. Each such stop has a
            // shootProb chance, 0.9 by default.
            if (((this.transform.position.magnitude < this.minDistToShoot) && (UnityEngine.Random.value < this.shootProb))) {
                yield return            this.StartCoroutine_Auto(this.Shoot())            ;
            }
            // Waits one frame between cycles, including when the tank did not shoot.
            yield return null;
        }
    }

    public virtual void Update()
    {
        this.dustTrail.transform.position = this.transform.position;
        // Each frame, the trail follows the tank, points backward, and fades with distance through
        // trailAlpha.
        this.dustTrail.transform.rotation = this.trailRotation;
        Color newColor = this.dustTrail.startColor;
        newColor.a = this.trailAlpha;
        this.dustTrail.startColor = newColor;
        this.smoke.transform.position = this.transform.position;
    }

    public virtual IEnumerator HeadTo(Quaternion to)
    {
        // Rotates a fixed rotationSpeed degrees per frame, with no frame-time scaling. It stops
        // once the remaining angle is no more than one step.
        while (Quaternion.Angle(this.transform.rotation, to) > this.rotationSpeed)
        {
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, to, this.rotationSpeed);
            yield return null;
        }
    }

    public virtual IEnumerator MoveTo(Vector3 to)
    {
        float linealDelta;
        this.animation.CrossFade("move");
        yield return	this.StartCoroutine_Auto(this.HeadTo(Quaternion.LookRotation((to - this.transform.position))))		;
        this.dustTrail.Play();
        // Snaps away the remaining angle of up to rotationSpeed degrees that HeadTo left.
        this.transform.LookAt(to);
		
        while (Vector3.Distance(this.transform.position, to) > 0.1f)
        {
            Debug.DrawLine((this.transform.position + (Vector3.up * 0.5f)), to, Color.red);
			// Moves runningSpeed units per second and stops within 0.1 units of the target.
			linealDelta = this.runningSpeed * Time.deltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, to, linealDelta);
            yield return null;
        }
        this.dustTrail.Stop();
    }

    public virtual IEnumerator Shoot()
    {
        yield return	this.StartCoroutine_Auto(this.HeadTo(Quaternion.LookRotation((Vector3.zero - this.transform.position))))		;
        // Fires after a random pause of 1 to 3 seconds by default, then after 80% of the shoot
        // animation.
        yield return	new WaitForSeconds(UnityEngine.Random.Range(this.minShootDelay, this.maxShotDelay))		;
        this.animation.Play("shoot");
        yield return	new WaitForSeconds((this.animation["shoot"].length * 0.8f))		;
        this.animation.Play("move");
        // shootPointDelta is a muzzle offset in the tank's local space, so it turns with the hull.
        Vector3 bulletStartPoint = this.transform.TransformPoint(this.shootPointDelta);
        Vector3 bulletTargetPoint = new Vector3(0f, this.shootTargetHeight, 0f);
        // The bullet aims at a point shootTargetHeight above the origin. It is given a reference
        // back to this tank.
        GameObject thisBullet = ((GameObject) UnityEngine.Object.Instantiate(this.bulletType, bulletStartPoint, Quaternion.LookRotation((bulletTargetPoint - bulletStartPoint))));
		((AudioSource) thisBullet.GetComponent(typeof(AudioSource))).mute = !this.settings.IsAudioEnabled;
        ((TankBulletBehaviour) thisBullet.GetComponent(typeof(TankBulletBehaviour))).tank = this;
    }

    public virtual bool isPlayerSeeingMe()
    {
        float angle;
        Vector3 directionToTank = new Vector3(this.transform.position.x, 0f, this.transform.position.z);
        Vector3 tankRelativeToPlayerPosition = this.player.transform.InverseTransformPoint(this.transform.position);
        // Compares the player's facing with the direction from the origin to the tank, measured on
        // the ground plane.
        angle = Quaternion.Angle(Quaternion.LookRotation(directionToTank), this.player.transform.rotation); // get the angle between where the player is looking and the direction to us
        float limitAngle = this.player.gameObject.camera.fieldOfView * 1.05f; // limit our angle to an arc determined by the player's field of view
        angle = ((tankRelativeToPlayerPosition.x < 0) ? 360f - angle : angle); // if we're to the left of the player go the other way around (360' - angle)
        // The tank counts as seen when the angle is within limitAngle either way around. With a 60
        // degree field of view the limit is 63, so angles up to 63 or from 297 return true.
        return (!((angle > limitAngle)) || !((angle < (360f - limitAngle))));
    }

    public virtual void Die(float damage)
    {
        // The flag makes a second killing hit do nothing.
        if (!this.dead)
        {
            // Achievements depend on the killing hit's damage alone. Below 90 reports one
            // achievement, and from 100 up to but not including 500 reports the other.
            if (!(damage >= 90f))
                this.stats.ReportTankAKAchievement();
            if (!(damage < 100f) && !(damage >= 500f))
                this.stats.ReportTankMGAchievement();
            this.player.ReportDestroyedTank();
            this.audio.Stop();
            this.dead = true;
            // Stops Think and any move or shot in progress before the death sequence starts.
            this.StopAllCoroutines();
            this.StartCoroutine_Auto(this.DieCoroutine());
        }
    }

    public virtual IEnumerator DieCoroutine()
    {
        this.player.Scores(((int)this.score));
        this.dustTrail.Stop();
        this.StartCoroutine_Auto(this.Explode());
        // Waits 1.5 times the smoke duration. It then keeps the wreck while the player looks at
        // it, for at most 8 more seconds, so it is removed out of view where possible.
        yield return		new WaitForSeconds((this.smoke.duration * 1.5f))		;
        float auxTime = Time.timeSinceLevelLoad;
		
        while ((this.isPlayerSeeingMe() && ((Time.timeSinceLevelLoad - auxTime) < 8f)))
        {
            yield return null;
        }
        UnityEngine.Object.Destroy(this.smoke.gameObject);
        UnityEngine.Object.Destroy(this.dustTrail.gameObject);
        this.StopAllCoroutines();
        this.level.tankPool.Unspawn(this.gameObject);
    }

    public virtual IEnumerator Explode()
    {
        // The integer Random.Range excludes the maximum, so the defaults give 2 to 4 explosions.
        int remainingExplosions = UnityEngine.Random.Range(this.minExplosions, this.maxExplosions); // randomize the number of explosions
        while (remainingExplosions > 0)
        {
            // Crossing a random unit vector with 65% of the collider's half-size gives an offset
            // that stays within the tank's bounds.
            Vector3 position = (this.transform.position + Vector3.Cross(UnityEngine.Random.onUnitSphere, (this.collider.bounds.extents * 0.65f)));
            ParticleSystem explosion = ((ParticleSystem) UnityEngine.Object.Instantiate(this.explosionType, position, this.explosionType.transform.rotation));
            ((AudioSource) explosion.GetComponent(typeof(AudioSource))).mute = !this.settings.IsAudioEnabled;
            explosion.transform.localScale = (explosion.transform.localScale * 1.5f);
            UnityEngine.Object.Destroy(explosion.gameObject, explosion.duration);
            remainingExplosions--;
            // Each explosion is followed by a random gap of up to maxExplosionsDelay seconds.
            yield return            new WaitForSeconds(UnityEngine.Random.Range(0f, this.maxExplosionsDelay))            ;
        }
    }
	

    public Quaternion trailRotation
    {
        get
        {
            return Quaternion.LookRotation((this.transform.rotation * (Vector3.forward * -1f)));
        }
    }

    public float trailAlpha
    {
        get
        {
            float distance = this.transform.position.magnitude;
            float alpha;
          	if(distance >= maxDustTrailDist)
			{
					return 0;
			}
			else if(distance <= minDustTrailDist)
			{
					return maxDustTrailAlpha;
			}
			else
			{
					// Falls off linearly between the two distances. With defaults of 40 and 75, a
					// distance of 57.5 gives 1 - 17.5/35 = 0.5, so alpha is 0.075.
					alpha = 1-((distance-minDustTrailDist)/(maxDustTrailDist-minDustTrailDist));
					return alpha * maxDustTrailAlpha;
			}
        }
    }

    public float distanceToPlayerFactor
    {
        get
        {
            // Maps minDistToPlayer to 0 and maxDistToPlayer to 1. With the defaults, a distance of
            // 35 gives 0.5.
            return((this.transform.position.magnitude - this.minDistToPlayer) / (this.maxDistToPlayer - this.minDistToPlayer));
        }
    }

    public virtual Vector3 NextTargetPosition()
    {
        // Turns 20 to 45 degrees around the origin, picking left or right with equal chance.
        float radialMove = (UnityEngine.Random.value <= 0.5f) ? UnityEngine.Random.Range(this.minRadialMove, this.maxRadialMove) : UnityEngine.Random.Range(-this.maxRadialMove, -this.minRadialMove);
        float lineMove = UnityEngine.Random.Range(this.minDistToPlayer, this.transform.position.magnitude);
        // Rotates the current position around the vertical axis and rescales it to lineMove. This
        // lineMove is at least minDistToPlayer and no more than the current distance. For example,
        // a tank 50 units out may pick a point 40 units out, 30 degrees around.
        return ((Quaternion.AngleAxis(radialMove, Vector3.up) * this.transform.position).normalized * lineMove);
    }

    public virtual void ApplyDamage(float damage)
    {
        this.health -= damage;
        // The smoke check makes Play run only once after health first drops below half.
        if (health < (maxHealth / 2) && this.smoke.isPlaying == false) {
            this.smoke.Play();
        }
        if (health <= (0)) {
            this.Die(damage);
        }
    }

}
