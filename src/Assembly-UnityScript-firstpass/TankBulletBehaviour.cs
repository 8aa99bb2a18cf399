using System;
using UnityEngine;

// A tank's shell: it flies along its rotation to the player's point that its tank fired at, and there hurts the player by the tank's damage.
[Serializable]
public class TankBulletBehaviour : MonoBehaviour
{
    public float speed = 40f;
    public TankBehaviour tank;

    public virtual void Update()
    {
        Vector3 targetPoint = new Vector3(0f, this.tank.shootTargetHeight, 0f);
        float linealDelta = this.speed * Time.deltaTime;
        if (Vector3.Distance(this.transform.position, targetPoint) > linealDelta)
        {
            this.transform.position = this.transform.position + (this.transform.forward * linealDelta);
        }
        else
        {
            StatusController player = GameObject.Find("Player").GetComponent(typeof(StatusController)) as StatusController;
            player.ApplyDamage(((this.tank.maxShootDamage - this.tank.minShootDamage) * this.tank.distanceToPlayerFactor) + this.tank.minShootDamage, this.tank.transform.position);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
