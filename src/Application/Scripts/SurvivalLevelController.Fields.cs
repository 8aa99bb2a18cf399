public partial class SurvivalLevelController
{
    /// <summary>
    /// A public float, so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public float suvivalTime;
}
