/*
 * A bullet that flies in a straight line and checks for hits by raycasting ahead of itself each
 * physics step. On a hit, it branches on the collider's tag: it spawns dust, blood or spark
 * particles, reports the hit to the weapons controller, and passes damage or a hit call to the
 * struck object. After a hit it is moved out of sight. Separately, it is destroyed once it gets
 * too far from the world origin or too old.
 */
using UnityEngine;

[System.Serializable]
public class AKMGBulletBehaviour : MonoBehaviour {
	public float speed = 50;
	public float maxDistance = 200;
	public float maxTimelife = 3.0f;
	
	public ParticleSystem floorExplosion;
	public ParticleSystem bloodExplosion;
	public ParticleSystem sparkExplosion;
	
	public Texture redBloodT;
	public Texture greenBloodT;
	public float bloodExplosionHeight = 0.5f;
	
	public float minDamage = 100;
	public float maxDamage = 101;
	
	public WeaponsController weapons;

	#region General Settings
	
	GeneralSettings settings = GeneralSettings.GetInstance();

	#endregion
	
	#region 3D Variables
	
	private bool destroyed;
	private Vector3 direction;
	private float timestamp;
	private float safeTimeToDestroy = 1000;
	
	#endregion
	
	public virtual void Awake() {
		useGUILayout = false;
		// The flight direction is fixed at spawn from the initial rotation, so later rotation
		// changes do not steer the bullet.
		direction = (transform.rotation * Vector3.forward).normalized;
		timestamp = Time.time;
		// The blood texture is chosen from the settings once per bullet, before any blood effect
		// can be spawned.
		bloodExplosion.renderer.material.mainTexture = settings.IsRedBloodEnabled ? redBloodT : greenBloodT;
	}
	
	public virtual void FixedUpdate () {
		RaycastHit hit = new RaycastHit();
		
		// The ray covers exactly the distance the bullet moves this step. For example, speed 50
		// with a 0.02 s fixed step gives 1 unit, so thin colliders cannot be skipped between
		// steps.
		float distanceFromLastPosition = speed * Time.fixedDeltaTime;
		
		if (Physics.Raycast(transform.position, direction, out hit, distanceFromLastPosition)) {
			if (hit.collider.gameObject.tag == "Scenery") {
				ParticleSystem explosion = (ParticleSystem)Instantiate(floorExplosion, hit.point, Quaternion.identity);
				Destroy(explosion.gameObject, explosion.duration);
			}
			if (hit.collider.gameObject.tag == "Enemy") {
				
				weapons.ReportHitBullet();
				// Random.Range with floats includes both ends, so the damage falls between 100 and
				// 101. The struck object needs an ApplyDamage method to receive it.
				hit.collider.gameObject.SendMessage("ApplyDamage", Random.Range(minDamage, maxDamage));
				
				if (hit.collider.gameObject.name == "Private") {
					// The blood faces from the hit point toward the enemy's centre. It spawns at
					// the enemy's position raised by bloodExplosionHeight, not at the hit point.
					Quaternion bloodRotation = Quaternion.LookRotation(hit.collider.gameObject.transform.position - hit.point);
					Vector3 bloodPosition = hit.collider.gameObject.transform.position + new Vector3(0, bloodExplosionHeight, 0);
					
					ParticleSystem blood = (ParticleSystem)Instantiate(bloodExplosion, bloodPosition, bloodRotation);
					Destroy(blood.gameObject, blood.duration);
				}
				
				if (hit.collider.gameObject.name == "Tank") {
					
					ParticleSystem sparks = (ParticleSystem)Instantiate(sparkExplosion, hit.point, Quaternion.identity);
					Destroy(sparks.gameObject, sparks.duration);
				}
			}
			
			if (hit.collider.gameObject.tag == "Box") {
				weapons.ReportHitBullet();
				
				// GetComponent with "as" yields null if the component is missing, so every
				// Box-tagged object must carry BoxBehaviour.
				BoxBehaviour box = hit.collider.gameObject.GetComponent(typeof(BoxBehaviour)) as BoxBehaviour;
				box.Hit();
			}
			
			if (hit.collider.gameObject.tag == "Shell") {
				weapons.ReportHitBullet();
				
				ShellBehaviour shell = hit.collider.gameObject.GetComponent(typeof(ShellBehaviour)) as ShellBehaviour;
				shell.Hit();
			}
			
			// Dropping the bullet to y -100 hides it at once. The delayed Destroy is only a
			// fallback, because the lifetime check below still runs.
			transform.position = new Vector3(transform.position.x, -100, transform.position.z);
			Destroy(gameObject, safeTimeToDestroy);
		}

		transform.position = transform.position + direction * distanceFromLastPosition;
		// Magnitude is the distance from the world origin, not from the spawn point.
		if (transform.position.magnitude > maxDistance || Time.time - timestamp > maxTimelife)
			Destroy(gameObject);
	}
}
