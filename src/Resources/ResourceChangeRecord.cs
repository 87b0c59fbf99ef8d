namespace BeastBreaker.Resources
{
    /// <summary>
    /// One change of a resource: its amount before and after.
    /// </summary>
    public class ResourceChangeRecord
    {
        public Resource resource;
        public int startAmount;
        public int resultAmount;

        public ResourceChangeRecord(Resource resource, int startAmount, int resultAmount)
        {
            this.resource = resource;
            this.startAmount = startAmount;
            this.resultAmount = resultAmount;
        }
    }
}
