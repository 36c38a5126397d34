// Stand-in for the platform imaging library's file types (ZyIMAGE.Images.FileType): only TIFF, the
// one format this tree creates.
namespace BelraRia.ZyIMAGE.Images
{
	public enum FileType
	{
		Tiff
	}
}
