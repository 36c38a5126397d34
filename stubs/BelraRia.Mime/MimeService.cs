// Stand-in for the platform's mime service (the IMimeService a host registers): the type is found
// from the content's leading bytes by the Mime-Detective package; the file name only tells whether
// its extension agrees with the content.
using System;
using System.IO;
using BelraRia.Mime.Interface;
using MimeDetective.Extensions;

namespace BelraRia.Mime
{
	public class MimeService : IMimeService
	{
		/// <summary>
		/// Not identified when the content matches no known signature. The stream is read from its
		/// start and left open at its start.
		/// </summary>
		public MimeProcessResult DetermineMimeTypes(Stream stream, string fileName)
		{
			var fileType = stream.GetFileType(false, true);
			if (fileType == null || string.IsNullOrEmpty(fileType.Mime))
			{
				return new MimeProcessResult { Identified = false, Results = new MimeResult[0] };
			}
			bool extensionAgrees = string.Equals(Path.GetExtension(fileName ?? string.Empty).TrimStart('.'), fileType.Extension, StringComparison.OrdinalIgnoreCase);
			return new MimeProcessResult
			{
				Identified = true,
				Results = new[]
				{
					new MimeResult
					{
						MimeType = fileType.Mime,
						Quality = extensionAgrees ? MimeResult.MimeRecognitionQuality.PositiveExtension : MimeResult.MimeRecognitionQuality.Positive
					}
				}
			};
		}

		public MimeProcessResult DetermineMimeTypes(FileStream stream)
		{
			return DetermineMimeTypes(stream, stream.Name);
		}
	}
}
