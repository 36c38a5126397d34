/*
 * Holds one parsed row as field-name-to-value pairs and reads its key, parent, text and native
 * links through the field names chosen by its context's RecordDescriptor. The indexer reads Values
 * directly, so a field missing from the dictionary throws KeyNotFoundException. FmtErr prefixes
 * messages with the source file reference and, when known, the line number.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
    public class DataRecord
    {
        public IDictionary<string, string> Values { get; }
        public string ParentDocId => this[Descriptor.ParentIdField.FieldName];
        /// <summary>
        /// Null when the descriptor defines no such field, instead of looking up a value.
        /// </summary>
        public string LinkToText => Descriptor.LinkToText == null ? null : this[Descriptor.LinkToText.FieldName];
        public string LinkToNative => Descriptor.LinkToNative == null ? null : this[Descriptor.LinkToNative.FieldName];
        public string Key => this[Descriptor.KeyField.FieldName];

        public DataRecordContext Context { get; }
        public RecordDescriptor Descriptor => Context.RecordDescriptor;
        private int LineNumber { get; }

        /// <summary>
        /// A line number of -1 marks it as unknown, and FmtErr then leaves it out.
        /// </summary>
        public DataRecord(IDictionary<string, string> values, DataRecordContext context)
            : this(values, context, -1)
        {
        }

        public DataRecord(IDictionary<string, string> values, DataRecordContext context, int lineNumber)
        {
            Guard.NotNull(values, nameof(values));
            Guard.NotNull(context, nameof(context));
            Guard.NotNull(context.RecordDescriptor, nameof(context.RecordDescriptor));

            Values = values;
            Context = context;
            LineNumber = lineNumber;
        }

        public string this[string fieldName]
        {
            get
            {
                Guard.NotNull(fieldName, nameof(fieldName));
                return Values[fieldName];
            }
        }

        /// <summary>
        /// Builds a new dictionary on every read and throws if any described field is absent from
        /// Values.
        /// </summary>
        public IEnumerable<KeyValuePair<FieldDescriptor, string>> FieldValuePairs => Descriptor.Fields.ToDictionary(f => f, f => this[f.FieldName]);

        public string FmtErr(string msg)
        {
            return FmtErr(Context.FileReference, LineNumber, msg);
        }

        public static string FmtErr(string fileReference, int lineNumber, string msg)
        {
            if (lineNumber != -1)
            {
                return $"{fileReference}, line {lineNumber}: {msg}";
            }
            return $"{fileReference}: {msg}";
        }
    }
}
