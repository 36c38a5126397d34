namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Representd a result of GetDocument (aka search hook) call
    /// </summary>
    public class GetDocumentsResponse
    {
        /// <summary>
        /// A list of records
        /// </summary>
        public Record[] Records { get; set; }

        /// <summary>
        /// A list of field names, that were in response
        /// </summary>
        public string[] Fields { get; set; }
    }
}
