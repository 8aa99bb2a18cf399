/*
 * A crate that falls under a parachute taken from the level's pool and drops the parachute on
 * landing. Awake deactivates it, so it waits inactive for a pool. OnEnable clears hit and takes a
 * new parachute on each activation. The first Hit releases the parachute and calls Open, which
 * subclasses override to hand over their contents.
 */
using UnityEngine;

[System.Serializable]
public class BoxBehaviour : MonoBehaviour {
	public float fallSpeed = 3;
	public Vector3 parachuteDelta = new Vector3(0, 2, 0);
	public bool hit = false;

	protected StatusController player;
	protected LevelController level;
	private GameObject parachute;

	public virtual void Awake () {
		useGUILayout = false;
		player = GameObject.Find("Player").GetComponent(typeof(StatusController)) as StatusController;
		level = ((LevelController[])Object.FindObjectsOfType(typeof(LevelController)))[0];
		gameObject.SetActiveRecursively(false);
	}

	public virtual void OnEnable () {
		hit = false;
		parachute = level.parachutePool.Spawn(transform.position + parachuteDelta, level.parachutePool.prefab.transform.rotation);
	}

	public virtual void Update () {
		if (transform.position.y > 0) {
			// Clamped at 0, so the landing check below is true and the parachute is released.
			transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y - fallSpeed * Time.deltaTime, 0), transform.position.z);
			if (parachute != null)
				parachute.transform.position = transform.position + parachuteDelta;
			if (transform.position.y <= 0)
				ReleaseParachute();
		}
	}

	public virtual void ReleaseParachute () {
		if (parachute != null) {
			level.parachutePool.Unspawn(parachute);
			parachute = null;
		}
	}

	public virtual void Hit () {
		// The hit flag makes repeated hits open the box once.
		if (!hit) {
			hit = true;
			ReleaseParachute();
			Open();
		}
	}

	// Gives what the box holds and takes it away; the training box holds nothing
	public virtual void Open () {
		gameObject.SetActiveRecursively(false);
	}
}
