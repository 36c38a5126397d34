/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	public class BatchManyBlock
	{
		public BatchManyBlock()
		{
		}
	}
}
