namespace BeastBreaker.Resources
{
    /// <summary>
    /// What Resource.SetMax does to the amount.
    /// </summary>
    public enum ResourceMaxBehaviour
    {
        FILL,
        SCALE_DELTA,
    }
}
