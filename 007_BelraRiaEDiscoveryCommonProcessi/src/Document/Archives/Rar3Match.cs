/*
 * Groups numbered rar volumes padded to padLength: with 2, "x.part01.rar" takes "x.part02.rar",
 * "x.part03.rar"….
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class Rar3Match : CounterFileGroupMatch
	{
		public Rar3Match(int padLength) : base(@"^(.*)\.part" + "1".PadLeft(padLength, '0') + @"\.rar$", @"{0}.part{1}.rar", 1, padLength)
		{
		}
	}
}
