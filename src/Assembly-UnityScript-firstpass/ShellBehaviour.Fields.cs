public partial class ShellBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and other scripts can set it.
    /// </summary>
    public StatusController player;
    private LevelController level;
}
