// Stands in for the Amib.Threading (SmartThreadPool) library: its own parameterless delegate
// returning a value, as its callers name it.
namespace Amib.Threading
{
	public delegate TResult Func<TResult>();
}
