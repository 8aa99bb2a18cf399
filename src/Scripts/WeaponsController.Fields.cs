public partial class WeaponsController {
	/// <summary>
	/// Status and level controllers, visible to every part of this partial class.
	/// </summary>
	private StatusController status;
	private LevelController level;
}
