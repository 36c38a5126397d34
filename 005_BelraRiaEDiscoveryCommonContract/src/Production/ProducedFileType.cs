using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    /// <summary>
    /// Possible produced file types.
    /// </summary>
    public enum ProducedFileType
    {
        /// <summary>
        /// Dummy file only used to produce the root folder.
        /// </summary>
        Dummy = 0,

        /// <summary>
        /// Native document or redacted native document file.
        /// </summary>
        Native = 1,

        /// <summary>
        /// Single page image file.
        /// </summary>
        SinglePageImage = 2,

        /// <summary>
        /// Multi page image file.
        /// </summary>
        MultiPageImage = 3,

        /// <summary>
        /// Extracted text file.
        /// </summary>
        Text = 4,

        /// <summary>
        /// Document rendered as a picture.
        /// </summary>
        AsPicture = 5
    }
}
