using System;
using System.Xml.Linq;
using log4net;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder
{
	/// <summary>
	/// Chooses one way of linking records from the schema: parent id first, then attachment begin,
	/// then attachment range, else no tree at all.
	/// </summary>
	public class DocumentTreeBuilder<T> where T : class
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(DocumentTreeBuilder<T>));
		public Action<Exception> ErrorAction { get; set; }

		public DocumentTreeBuilder(XDocument fieldsDefinition)
		{
			// define the specific document fields
			fieldNameDocumentId = SchemaUtil.GetFieldNameDocumentId(fieldsDefinition);
			fieldNameParentId = SchemaUtil.GetFieldNameParentDocumentId(fieldsDefinition);
			fieldNameAttachmentRange = SchemaUtil.GetFieldNameAttachmentRange(fieldsDefinition);
			fieldNameAttachmentBegin = SchemaUtil.GetFieldNameAttachmentBegin(fieldsDefinition);
			fieldNameAttachmentEnd = SchemaUtil.GetFieldNameAttachmentEnd(fieldsDefinition);

			//define the hierarchy tree
			tree = new DocumentTree<T>();
			treeAction = GetTreeAction();
		}

		private string fieldNameDocumentId;
		private string fieldNameParentId;
		private string fieldNameAttachmentRange;
		private string fieldNameAttachmentBegin;
		private string fieldNameAttachmentEnd;
		private DocumentTree<T> tree;
		private Action<DataRecord> treeAction;

		public DocumentTree<T> Tree => tree;


		private Action<DataRecord> GetTreeAction()
		{
			// An absent field is signalled by an empty name, so a null name would still select
			// this strategy.
			if (fieldNameParentId != string.Empty)
			{
				return AddRecordByParentId;
			}
			if (fieldNameAttachmentBegin != string.Empty)
			{
				return AddRecordByAttachmentBeginEnd;
			}
			if (fieldNameAttachmentRange != string.Empty)
			{
				return AddRecordByAttachmentRange;
			}

			// We allow only a  flat hierarchy when no parent field is defined
			Log.Info("Cannot find field to create parent child relation, impossible to create document tree structure");
			return AddRecordStub;
		}




		public void Add(DataRecord dataRecord)
		{
			try
			{
				treeAction(dataRecord);
			}
			catch (Exception e)
			{
				// Errors are reported with the file and line and swallowed, so one bad record
				// never stops the rest of the load.
				RaiseError(dataRecord.FmtErr("Failed to add node into document tree"), e);
			}
		}

		private void RaiseError(string msg, Exception ex)
		{
			Log.Error(msg + ": " + ex.Message);
			ErrorAction?.Invoke(new Exception(msg, ex));
		}





		internal string IdFromRecord(DataRecord dataRecord)
		{
			return dataRecord.Key;
		}


		private void AddRecordStub(DataRecord record)
		{
		}

		private void AddRecordByParentId(DataRecord record)
		{
			tree.AddNode(record.ParentDocId, record.Key);
		}

		private void AddRecordByAttachmentRange(DataRecord record)
		{
			// Uses the schema's document-id field, while the parent-id strategy uses the
			// descriptor's key field.
			string docId = record[fieldNameDocumentId];

			// Its first listed field is the parent id
			string[] attachRange = record[fieldNameAttachmentRange].Split('-');
			// A range like "DOC1 - DOC5" links the record under DOC1; both ids hold as many hyphens,
			// so "AB-1 - AB-5" links it under AB-1. The first record of a family names itself, so it
			// becomes the root.
			tree.AddNode(string.Join("-", attachRange, 0, Math.Max(1, attachRange.Length / 2)).Trim(), docId);
		}

		private void AddRecordByAttachmentBeginEnd(DataRecord record)
		{
			string docId = record[fieldNameDocumentId];

			string beginAttach = record[fieldNameAttachmentBegin];

			// The attachment end field is read by the constructor but not used for linking.
			tree.AddNode(beginAttach, docId);
		}
	}
}
