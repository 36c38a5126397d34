namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Provides brief information about a production
    /// </summary>
    public class ProductionBriefInfo
    {
        /// <summary>
        /// Only the converters build this. State is passed through from the service unchanged.
        /// </summary>
        internal ProductionBriefInfo(string name, long id, ReviewProductionState state)
        {
            Name = name;
            Id = id;
            State = state;
        }

        /// <summary>
        /// Name of the production
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Id of the production
        /// </summary>
        public long Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the current state of the review production
        /// </summary>
        public ReviewProductionState State
        {
            get;
            private set;
        }
    }
}
