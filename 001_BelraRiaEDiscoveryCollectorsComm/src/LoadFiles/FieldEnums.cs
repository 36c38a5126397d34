/*
 * FieldType is a flags enum whose low bits (1 to 0x10) give a value's format and whose high bits
 * (0x400 to 0x10000) give its role. FieldPurpose and FieldFormat repeat the matching numbers, each
 * adding None as 0.
 */
using System;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
	[Flags]
	public enum FieldType
	{
		Text = 1,
		Numeric = 2,
		Paragraph = 4,
		Date = 8,
		DateTime = 0x10,

		Key = 0x400,
		LinkToNative = 0x800,
		LinkToText = 0x1000,
		LinkToParent = 0x2000,
		AttachmentRange = 0x4000,
		AttachmentBegin = 0x8000,
		AttachmentEnd = 0x10000
	}

	public enum FieldPurpose
	{
		None = 0,
		// identifier
		Key = 0x400,
		LinkToNative = 0x800,
		LinkToText = 0x1000,
		LinkToParent = 0x2000,
		AttachmentRange = 0x4000,
		AttachmentBegin = 0x8000,
		AttachmentEnd = 0x10000
	}

	public enum FieldFormat
	{
		None = 0,
		Text = 1,
		Date = 8,
		DateTime = 0x10
	}
}
