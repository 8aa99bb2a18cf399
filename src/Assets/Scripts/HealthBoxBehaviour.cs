/*
 * Opening heals the player by healPoints and returns the box to its pool.
 */
using UnityEngine;

[System.Serializable]
public class HealthBoxBehaviour : BoxBehaviour {
	public float healPoints;

	public override void Open () {
		player.Heal(healPoints);
		level.healthBoxPool.Unspawn(gameObject);
	}
}
