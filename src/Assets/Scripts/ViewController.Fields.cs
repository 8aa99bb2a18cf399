public partial class ViewController {
	/// <summary>
	/// Reference to a StatusController, shared with every other part of the ViewController partial
	/// class.
	/// </summary>
	private StatusController status;
}
