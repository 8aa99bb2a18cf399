/*
 * Opening loads the box's ammo into the player, then returns the box to its pool.
 */
using UnityEngine;

[System.Serializable]
public class AmmoBoxBehaviour : BoxBehaviour {
	public WeaponsController.WeaponType ammoType;
	public float ammoPoints;

	public override void Open () {
		player.LoadAmmo(ammoType, ammoPoints);
		level.ammoBoxPool.Unspawn(gameObject);
	}
}
