/*
 * Drives a pooled artillery shell that is launched at the player and either lands or is shot down.
 * Awake deactivates the object and makes it kinematic, so each later activation runs OnEnable.
 * OnEnable resets the hit flag and launches the shell with a velocity from BallisticVel toward the
 * level's player. Update handles the shell falling below the ground level, and Hit handles
 * interception. Both damage or report to the player, play sounds, and hand the object back to the
 * level's shell pool.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ShellBehaviour : MonoBehaviour
{
    public float force;
    public float minDamage;
    public float maxDamage;
    public GameObject shellExplosionSoundType;
    private GeneralSettings settings = GeneralSettings.GetInstance();
    private Vector3 start;
    private GameObject shellExplosionSound;
    private float shellSoundOut = 100f;
    private bool hit;
    public ParticleSystem explosionType;
    public float scaleIncrement = 0.3f;

    public ShellBehaviour()
    {
        this.force = 13f;
        this.minDamage = 15f;
        this.maxDamage = 20f;
    }

    public virtual void Awake()
    {
        this.useGUILayout = false;
        this.level = (LevelController)UnityEngine.Object.FindObjectsOfType(typeof(LevelController))[0];
        // The increment is added to the prefab's current scale, so a scale of 1 becomes 1.3 with
        // the default 0.3.
        this.transform.localScale = (this.transform.localScale + new Vector3(this.scaleIncrement, this.scaleIncrement, this.scaleIncrement));
        // Leaves the instance inactive until the pool reactivates it.
        this.gameObject.SetActiveRecursively(false);
        this.rigidbody.isKinematic = true;
    }

    public virtual void OnEnable()
    {
        this.hit = false;
        this.renderer.enabled = true;
        this.rigidbody.isKinematic = false;
        // Physics must be live before the launch velocity is assigned.
        this.rigidbody.velocity = this.BallisticVel(this.level.Player.transform);
        // The launch point is recorded each time the shell is reused.
        this.start = this.transform.position;
    }

    public virtual Vector3 BallisticVel(Transform target)
    {
        Vector3 dir = (target.position - this.transform.position); // get target direction 
        float height = dir.y; // get height difference 
        dir.y = 0f; // retain only the horizontal direction 
        float dist = dir.magnitude; // get horizontal distance 
        // Giving the vertical part the same length as the horizontal distance aims at 45 degrees.
        // For a horizontal distance of 10 and equal heights, the speed is sqrt(10 * 9.81), about
        // 9.9. This is the 45 degree launch speed whose range v²/g is 10.
        dir.y = dist; // set dir to the elevation angle 
        dist = dist + height; // correct for different heights 
        float vel = Mathf.Sqrt((dist * Physics.gravity.magnitude)); // calculate the velocity magnitude 
        return vel * dir.normalized; // return a vector with the magnitude 
    }

    public virtual void Update()
    {
        if (!this.hit)
        {
          // A y of -1 or lower counts as reaching the target. The player then takes a random
          // damage between minDamage and maxDamage, 15 to 20 by default.
          if (!(this.transform.position.y > -1f))
          {
            this.player.ApplyExplosiveDamage(UnityEngine.Random.Range(this.minDamage, this.maxDamage));
            this.shellExplosionSound = ((GameObject) UnityEngine.Object.Instantiate(this.shellExplosionSoundType, this.shellExplosionSoundType.transform.position, Quaternion.identity));
			((AudioSource) this.shellExplosionSound.GetComponent(typeof(AudioSource))).mute = !this.settings.IsAudioEnabled;
            // The sound object is removed after shellSoundOut seconds, 100 by default.
            UnityEngine.Object.Destroy(this.shellExplosionSound, this.shellSoundOut);
            this.rigidbody.isKinematic = true;
            this.level.shellPool.Unspawn(this.gameObject);
          }
        }
    }

    public virtual void Hit()
    {
        if (!this.hit)
        {
            // Setting the flag first makes repeated calls do nothing until OnEnable clears it on
            // reuse.
            this.hit = true;
            ParticleSystem explosion = ((ParticleSystem) UnityEngine.Object.Instantiate(this.explosionType, this.transform.position, Quaternion.identity));
            ((AudioSource) explosion.GetComponent(typeof(AudioSource))).mute = !this.settings.IsAudioEnabled;
            // Hides the shell at once while its explosion and sound play from separate objects.
            this.renderer.enabled = false;
            this.shellExplosionSound = ((GameObject) UnityEngine.Object.Instantiate(this.shellExplosionSoundType, this.shellExplosionSoundType.transform.position, Quaternion.identity));
			((AudioSource) this.shellExplosionSound.GetComponent(typeof(AudioSource))).mute = !this.settings.IsAudioEnabled;
            this.player.ReportDestroyedShell();
            // The explosion object is removed after the prefab's duration.
            UnityEngine.Object.Destroy(explosion.gameObject, this.explosionType.duration);
            UnityEngine.Object.Destroy(this.shellExplosionSound, this.shellSoundOut);
            this.rigidbody.isKinematic = true;
            this.level.shellPool.Unspawn(this.gameObject);
        }
    }
}
