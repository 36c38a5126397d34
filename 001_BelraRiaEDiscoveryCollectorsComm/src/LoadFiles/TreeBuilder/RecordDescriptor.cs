/*
 * Copies the field list and picks out the fields flagged as key, parent link, text link and native
 * link. Exactly one key field is required, otherwise Single throws; each of the others may be
 * missing and then stays null, but flagging it on two fields throws.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
	public class RecordDescriptor
	{
		public List<FieldDescriptor> Fields { get; }
		public FieldDescriptor KeyField { get; }
		public FieldDescriptor ParentIdField { get; }
		public FieldDescriptor LinkToText { get; }
		public FieldDescriptor LinkToNative { get; }

		public RecordDescriptor(IEnumerable<FieldDescriptor> fields)
		{
			Guard.NotNull(fields, nameof(fields));
			Fields = fields.ToList();
			KeyField = Fields.Single(field => field.Type.HasFlag(FieldType.Key));
			ParentIdField = Fields.SingleOrDefault(field => field.Type.HasFlag(FieldType.LinkToParent));
			LinkToText = Fields.SingleOrDefault(field => field.Type.HasFlag(FieldType.LinkToText));
			LinkToNative = Fields.SingleOrDefault(field => field.Type.HasFlag(FieldType.LinkToNative));
		}
	}
}
