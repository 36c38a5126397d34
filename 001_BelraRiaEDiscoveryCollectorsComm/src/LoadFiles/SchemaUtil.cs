/*
 * Reads and writes the field schema XML, a Fields root holding Field elements, as FieldDescriptor
 * objects, and answers questions about it. GetFields and GetFieldsXmlDoc convert in both
 * directions, the GetFieldName helpers pick the load-file column for a given purpose, and
 * ValidateFields checks a schema against ordered rules and throws on the first breach. Every
 * lookup parses the document again, so nothing is cached between calls.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
	public class SchemaUtil
	{
		static readonly ILog Log = LogManager.GetLogger(typeof(SchemaUtil));

		public static IEnumerable<FieldDescriptor> GetFields(XDocument document)
		{
			// The query is lazy: elements are parsed, and missing attributes throw, only when the
			// result is enumerated, and again on every enumeration.
			return from node in document.XPathSelectElements("/Fields/Field")
				   let name = node.Attribute("name")
				   let type = node.Attribute("type")
				   let showInGui = node.Attribute("showInGui")
				   let zyIndexFieldName = node.Attribute("zyIndexFieldName")
                   let friendlyName = node.Attribute("friendlyName")
				   select ParseFieldDefinition(node,name,type,showInGui, zyIndexFieldName, friendlyName);
		}

		private static FieldDescriptor ParseFieldDefinition(XElement node, XAttribute name, XAttribute type, XAttribute showInGui, XAttribute zyIndexFieldName, XAttribute friendlyName)
		{
			if (name == null)
			{
				throw new ArgumentException("Missing required attribute 'name' in tag " + node);
			}
			if (type == null)
			{
				throw new ArgumentException("Missing required attribute 'type' in tag " + node);
			}
			FieldType fieldType;
			// Enum.TryParse accepts comma-separated names, so the "Key,Text" form written by
			// ConvertType reads back as the combined flags.
			Enum.TryParse((string)type, out fieldType);
			// A missing showInGui means false; bool.TryParse ignores case, so the "true" and
			// "false" written by GetFieldsXmlDoc parse back.
			string showInGuiText = (string)showInGui ?? bool.FalseString;
			bool showInGuiValue;
			if (!bool.TryParse(showInGuiText, out showInGuiValue))
			{
				throw new ArgumentException("Invalid boolean value for attribute showInGui: '" + showInGuiText + "'");
			}
			// A missing friendlyName or zyIndexFieldName passes null, and the five-argument
			// constructor keeps it, unlike the shorter constructors, which copy the field name
			// into FriendlyFieldName.
			return new FieldDescriptor(fieldType, (string)name, (string)zyIndexFieldName, showInGuiValue, (string)friendlyName);
		}

		/// <summary>
		/// Serializes a field definitions
		/// </summary>
		/// <param name="fieldDescriptor">The required definition</param>
		/// <returns>The field definition as an Xdocument</returns>
		public static XDocument GetFieldsXmlDoc(IEnumerable<FieldDescriptor> fieldDescriptor)
		{
			// The XElement constructor ignores null content, so a null metadata name or friendly
			// name is left out rather than written empty.
			return new XDocument(
				new XElement("Fields",
					from x in fieldDescriptor
					select new XElement(
                        "Field",
			new XAttribute("name", x.FieldName),
			new XAttribute("type", ConvertType(x.Type)),
			new XAttribute("showInGui", x.ShowInGui),
			x.ZyIndexFieldName != null ? new XAttribute("zyIndexFieldName", x.ZyIndexFieldName) : null,
			x.FriendlyFieldName != null ? new XAttribute("friendlyName", x.FriendlyFieldName) : null
			)));
		}

		/// <summary>
		/// Converts a field type to string
		/// </summary>
		/// <param name="fieldType">The required type</param>
		/// <returns>A string (EG 'KeyText')</returns>
		private static string ConvertType(FieldType fieldType)
		{
			// Lists every enum member whose bits are all set in fieldType and joins their names
			// with commas, so Key plus Text gives "Key,Text".
			var types = ((FieldType[])Enum.GetValues(typeof(FieldType))).Where(v => fieldType.HasFlag(v));
			return string.Join(",", types.Select(value => Enum.GetName(typeof(FieldType), value)));
		}

		public static string GetFieldName(FieldType fieldType, XDocument fieldsDefinition)
		{
			if (fieldsDefinition == null)
			{
				return string.Empty;
			}
			var fields = GetFields(fieldsDefinition);
			// Materializes the lazy query once, so the lookup and the debug log read the same list
			// without parsing twice.
			var fieldList = fields as IList<FieldDescriptor> ?? fields.ToList();
			// HasFlag matches the first field whose type contains all the bits of fieldType; if no
			// field matches, or the document is null, the result is an empty string.
			FieldDescriptor fieldDescriptor = fieldList.FirstOrDefault(f => f.Type.HasFlag(fieldType));
			var fieldName = fieldDescriptor == null ? string.Empty : fieldDescriptor.FieldName;
			if(Log.IsDebugEnabled)
			{
				Log.DebugFormat("Found the following fields in schema.xml:{0} when trying to resolve fieldtype:{1}. Fieldname found:{2}",
					string.Join(",", fieldList.Select(f => f.FieldName)),
					fieldType,
					fieldName);
			}
			return fieldName;
		}

		public static string GetFieldNameParentDocumentId(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.LinkToParent, fieldsDefinition);
		}

		public static string GetFieldNameDocumentId(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.Key, fieldsDefinition);
		}

		public static string GetFieldNameAttachmentRange(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.AttachmentRange, fieldsDefinition);
		}

		public static string GetFieldNameAttachmentEnd(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.AttachmentEnd, fieldsDefinition);
		}

		public static string GetFieldNameAttachmentBegin(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.AttachmentBegin, fieldsDefinition);
		}

		public static string GetFieldNameLinkToNative(XDocument fieldsDefinition)
		{
			return GetFieldName(FieldType.LinkToNative, fieldsDefinition);
		}

		public static bool StructuredOutputSupport(IEnumerable<FieldDescriptor> fieldsDefinition)
		{
			// True when any field links to a parent or carries an attachment range or begin;
			// AttachmentEnd and native links alone do not count.
			if (fieldsDefinition.Any(fd => fd.Type.HasFlag(FieldType.LinkToParent)
											  || fd.Type.HasFlag(FieldType.AttachmentRange)
											  || fd.Type.HasFlag(FieldType.AttachmentBegin)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Validates the fields of the XML document. It checks the fields to be output for errors.
		/// </summary>
		/// <param name="xmlFields">The XML document of the fields that are to be output</param>
		/// <param name="useKey">True if the desired fields are the key fields</param>
		public static void ValidateFields(XDocument xmlFields, bool useKey)
		{
			// The checks run in this order and the first one that fails throws, so the message
			// names only that rule; parse errors from GetFields surface here as ArgumentException.
			var fieldsDefinition = GetFields(xmlFields).ToList();

			if (useKey)
			{
				// Casefile requires one field with Fieldlink set to e.g. "DocumentId" !
				if (fieldsDefinition.All(x => x.FieldPurpose != FieldPurpose.Key))
				{
					throw new Exception(
						"Setting CsvFile requires a field with Fieldlink set to \"DocumentId\".");
				}
			}
			if (fieldsDefinition.Any(x => string.IsNullOrWhiteSpace(x.FieldName)))
			{
				throw new Exception("Empty fields are not allowed.");
			}
			// Names are grouped with the default ordinal comparer, so "Id" and "ID" do not count
			// as duplicates.
			if (fieldsDefinition.GroupBy(x => x.FieldName).Any(y => y.Count() > 1))
			{
				throw new Exception("Duplicate fields are not allowed.");
			}
			// The purpose comes from FieldDescriptor's priority order over the type flags, so a
			// type with several link flags counts under one purpose only; fields without a purpose
			// may repeat.
			if (fieldsDefinition.Where(x => x.FieldPurpose != FieldPurpose.None).GroupBy(x => x.FieldPurpose).Any(y => y.Count() > 1))
			{
				throw new Exception("Only one field is allowed for each field link.");
			}
			if (fieldsDefinition.Any(x => x.FieldFormat == FieldFormat.None))
			{
				throw new Exception("All Fieldformats should have a value.");
			}
			if (fieldsDefinition.Any(x => x.FieldPurpose == FieldPurpose.None && string.IsNullOrWhiteSpace(x.ZyIndexFieldName)))
			{
				throw new Exception("All fields with Field link none should have a Metadata field name.");
			}
			if (fieldsDefinition.Any(x => x.FieldPurpose != FieldPurpose.None && x.FieldFormat != FieldFormat.Text))
			{
				throw new Exception("All field link fields should have format text.");
			}
			if (fieldsDefinition.Any(x => (x.FieldPurpose == FieldPurpose.LinkToNative || x.FieldPurpose == FieldPurpose.LinkToText) && !string.IsNullOrWhiteSpace(x.ZyIndexFieldName)))
			{
				throw new Exception($"Metadata fieldname should be empty for {FieldType.LinkToNative} and {FieldType.LinkToText} fields.");
			}
		}

		public static void ValidateFields(string xmlFields, bool collectNatives, bool useKey)
		{
			if (!string.IsNullOrWhiteSpace(xmlFields))
			{
				// Blank XML skips all checks unless natives are collected; that case needs a
				// native link field and so throws.
				ValidateFields(XDocument.Parse(xmlFields), useKey);
			}
			else if (collectNatives)
			{
				throw new Exception(
					"This collection type requires a field with Fieldlink set to \"Link to Native\".");
			}
		}
	}
}
