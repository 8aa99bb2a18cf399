/*
 * A soldier that drops in under a parachute and then throws shells. OnEnable resets health and
 * takes a parachute from the level's pool. Update lowers the soldier to the ground and drops the
 * parachute on landing. Think waits for the landing, then spawns a shell from the shell pool at
 * random intervals. Die scores once, stops Think, and after unspawnDelay returns the object to the
 * private pool.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PrivateBehaviour : MonoBehaviour
{
    public float health = 100f;
    public float score = 100f;
    public float fallSpeed = 3f;
    public Vector3 parachuteDelta = new Vector3(0f, 2f, 0f);
    public float minThrowDelay = 5f;
    public float maxThrowDelay = 10f;
    public float unspawnDelay = 2f;
    public bool dead;
    private float maxHealth;
    private StatusController player;
    private LevelController level;
    private GameObject parachute;

    public virtual void Awake()
    {
        this.useGUILayout = false;
        // Full health is taken from the Inspector value once, so each respawn in OnEnable restores
        // it.
        this.maxHealth = this.health;
        this.player = GameObject.Find("Player").GetComponent(typeof(StatusController)) as StatusController;
        // Uses the first LevelController found; with none, the [0] index throws.
        this.level = (LevelController)UnityEngine.Object.FindObjectsOfType(typeof(LevelController))[0];
        this.gameObject.SetActiveRecursively(false);
    }

    public virtual void OnEnable()
    {
        this.dead = false;
        this.health = this.maxHealth;
        this.parachute = this.level.parachutePool.Spawn(this.transform.position + this.parachuteDelta, this.level.parachutePool.prefab.transform.rotation);
        this.StartCoroutine_Auto(this.Think());
    }

    public virtual void Update()
    {
        if (this.isFlying)
        {
            // Falls fallSpeed units a second and stops at 0. For example, y 1, fallSpeed 3 and a
            // 0.5 s frame give 0, not -0.5, so the release below runs.
            this.transform.position = new Vector3(this.transform.position.x, Mathf.Max(this.transform.position.y - (this.fallSpeed * Time.deltaTime), 0f), this.transform.position.z);
            if (this.parachute != null)
                this.parachute.transform.position = this.transform.position + this.parachuteDelta;
            if (!this.isFlying)
                this.ReleaseParachute();
        }
    }

    public bool isFlying
    {
        get
        {
            return this.transform.position.y > 0f;
        }
    }

    public virtual IEnumerator Think()
    {
        while (this.isFlying)
        {
            yield return null;
        }
        while (true)
        {
            // Random.Range with floats picks a delay between the two bounds, 5 to 10 s by default.
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.minThrowDelay, this.maxThrowDelay));
            this.level.shellPool.Spawn(this.transform.position, Quaternion.identity);
        }
    }

    public virtual void ReleaseParachute()
    {
        if (this.parachute != null)
        {
            this.level.parachutePool.Unspawn(this.parachute);
            this.parachute = null;
        }
    }

    public virtual void ApplyDamage(float damage)
    {
        this.health -= damage;
        if (this.health <= 0f)
            this.Die();
    }

    public virtual void ApplyExplosiveDamage(float damage, Vector3 position)
    {
        // The position is ignored; explosions hurt like any other damage.
        this.ApplyDamage(damage);
    }

    public virtual void Die()
    {
        // The dead flag makes later hits before the unspawn do nothing, so a kill is reported and
        // scored once.
        if (!this.dead)
        {
            this.dead = true;
            this.player.ReportPrivateKill();
            // Checked before the parachute goes, so a kill while y is above 0 counts as a flying
            // kill.
            if (this.isFlying)
                this.player.ReportFlyingKill();
            this.player.Scores((int)this.score);
            this.ReleaseParachute();
            // Stopping all coroutines ends Think, so a dead soldier throws no more shells.
            this.StopAllCoroutines();
            this.StartCoroutine_Auto(this.DieCoroutine());
        }
    }

    public virtual IEnumerator DieCoroutine()
    {
        yield return new WaitForSeconds(this.unspawnDelay);
        this.level.privatePool.Unspawn(this.gameObject);
    }
}
