public partial class HummerBehaviour {
	/// <summary>
	/// Private references to the player's status and the level controller.
	/// </summary>
	private StatusController player;
	private LevelController level;
}
