namespace BeastBreaker.Data
{
    /// <summary>
    /// The essence the avatar brings into a fight; None brings none.
    /// </summary>
    public enum EssenceType
    {
        None,
        Acid,
        Explosive,
        Poison,
    }
}
