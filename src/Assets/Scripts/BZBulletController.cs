/*
 * A slow explosive projectile that trails smoke. Awake spawns the trail. Update keeps the trail on
 * the projectile and fades it with distance from the origin. FixedUpdate raycasts one step ahead,
 * and on the first hit it sets destroyed, spawns the explosion and smoke, schedules cleanup, and
 * starts two coroutines. One coroutine hides the explosion, and the other applies area damage
 * after explosionDelay. The destroyed flag makes the impact branch run only once, freezes the
 * projectile, and switches the trail to drifting.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BZBulletController : MonoBehaviour {
	public float speed = 5;
	public float maxDistance = 150;
	public float maxVisibleDistance = 100;
	public float explosionRadius = 1.5f;
	public float explosionDelay = 0.5f;
	
	public float minDamage = 1000;
	public float maxDamage = 1250;
	
	public ParticleSystem smokeType;
	public ParticleSystem explosionSmokeType;
	public ParticleSystem explosionType;
	
	public WeaponsController weapons;

	#region GeneralSettings
	
	GeneralSettings settings = GeneralSettings.GetInstance();
	
	#endregion
	
	#region 3D Variables
	
	private bool destroyed = false;
	private Vector3 direction;
	private ParticleSystem smoke;
	
	#endregion
	
	public virtual void Awake() {
		useGUILayout = false;
		
		direction = (transform.rotation * Vector3.forward).normalized;
		// This direction equals -direction × speed, so the smoke faces backwards against the
		// flight path.
		Quaternion smokeRotation = Quaternion.LookRotation(transform.position - (transform.position + direction * speed));
		
		smoke = (ParticleSystem) Instantiate(smokeType, transform.position, smokeRotation);
	}
	
	public virtual void Update() {
		if (destroyed) {
			// After impact the trail drifts on at a quarter of the projectile speed, for example 5
			// / 4 = 1.25 units per second.
			smoke.transform.position += direction * speed / 4 * Time.deltaTime;
		}
		else
			smoke.transform.position = transform.position;
		
		// This is distance from the world origin. Destroy takes effect at the end of the frame, so
		// the smoke is still valid for the fade below.
		if (Vector3.Distance(Vector3.zero, transform.position) > maxDistance) {
			Destroy(smoke.gameObject);
			Destroy(gameObject);
		}
		
		// For example, at 50 units with maxVisibleDistance 100 the alpha is 0.5, and beyond 100 it
		// clamps to 0.
		float distanceOpacity = Mathf.Clamp01(1 - (Vector3.Distance(transform.position, Vector3.zero) / maxVisibleDistance));
		Color tmp = smoke.startColor;
		tmp.a = distanceOpacity;
		smoke.startColor = tmp;
	}
	
	/// <summary>
	/// Damage lands only if this object still exists after explosionDelay. It is destroyed
	/// explosion.duration after impact, and its coroutines stop with it.
	/// </summary>
	public virtual IEnumerator ExplosionCoroutine(Vector3 position) {
		yield return new WaitForSeconds(explosionDelay);
		
		// The sphere is centred on the projectile's frozen last position, which lies within one
		// step of the impact point passed in as position.
		Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
		foreach (Collider c in colliders) {
			if (c.gameObject.tag == "Enemy") {
				// This reports once for each matching collider inside the sphere.
				weapons.ReportHitBullet();
				if (c.gameObject.name == "Private")
				{
					PrivateBehaviour prvt = c.gameObject.GetComponent(typeof(PrivateBehaviour)) as PrivateBehaviour;
					// Privates receive explosive damage along with the impact point. Tanks and
					// Hummers instead get a plain ApplyDamage message.
					prvt.ApplyExplosiveDamage(Random.Range(minDamage, maxDamage), position);
				}
				if (c.gameObject.name == "Tank" || c.gameObject.name == "Hummer")
					c.gameObject.SendMessage("ApplyDamage", Random.Range(minDamage, maxDamage));
			}
			
			if (c.gameObject.tag == "Box") {
				weapons.ReportHitBullet();
				
				BoxBehaviour box = c.gameObject.GetComponent(typeof(BoxBehaviour)) as BoxBehaviour;
				box.Hit();
			}
			
			if (c.gameObject.tag == "Shell") {
				weapons.ReportHitBullet();
				
				ShellBehaviour shell = c.gameObject.GetComponent(typeof(ShellBehaviour)) as ShellBehaviour;
				shell.Hit();
			}
		}
	}

	/// <summary>
	/// waitTime is an int, so a duration of 2.7 s hides the explosion after 2 s, which is before
	/// its Destroy at duration + 1.
	/// </summary>
	public virtual IEnumerator ExplosionHideCoroutine(GameObject expl, int waitTime){
		yield return new WaitForSeconds(waitTime);
		expl.transform.position = new Vector3(expl.transform.position.x, -5, expl.transform.position.z);	
	}
	
	public virtual void FixedUpdate () {
		float distanceFromLastPosition = speed * Time.fixedDeltaTime;
		
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(transform.position, direction, out hit, distanceFromLastPosition)) {
			if (!destroyed) {
				destroyed = true;
				
				ParticleSystem explosion = (ParticleSystem)Instantiate(explosionType, hit.point, Quaternion.identity);
				AudioSource explosionSound = (AudioSource)explosion.GetComponent(typeof(AudioSource));
				explosionSound.mute = !settings.IsAudioEnabled;
								
				ParticleSystem explosionSmoke = (ParticleSystem)Instantiate(explosionSmokeType, hit.point, Quaternion.identity);
				
				Destroy(explosion.gameObject, explosion.duration+1);
				// The smoke's lifetime is taken from the trail's duration, not the explosion's.
				Destroy(explosionSmoke.gameObject, smoke.duration);
				
				StartCoroutine_Auto(ExplosionHideCoroutine(explosion.gameObject, (int)explosion.duration));
				
				
				smoke.Stop();
				Destroy(smoke.gameObject, explosion.duration); //pooooooooooof
				
				Destroy(gameObject, explosion.duration);				
				StartCoroutine_Auto(ExplosionCoroutine(hit.point));
			}
		}
		// Once destroyed, the projectile stays where it is until its scheduled Destroy.
		if (!destroyed)
			transform.position += direction * distanceFromLastPosition;
	}
}
