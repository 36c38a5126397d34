namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// One query's text; IsUserSelected marks a query picked in the editor rather than predefined.
    /// </summary>
    public class Query
    {
        public string RawQuery { get; set; }

        public bool IsUserSelected { get; set; }
    }
}
