namespace BelraRia.EDiscovery.Common.Processing.Document
{
	/// <summary>
	/// Describes an element used during quering for archive object of the main blocks
	/// </summary>
	public abstract class GroupMatch
	{
		/// <summary>
		/// Try to match a certain <paramref name="fileName"/> against a certain regex
		/// </summary>
		/// <param name="fileName">file to query against</param>
		/// <param name="mainFileName">main file name</param>
		/// <param name="coreName">core file name</param>
		/// <returns>true upon successful match else false</returns>
		public abstract bool TryMatch(string fileName, out string mainFileName, out string coreName);
	}
}
