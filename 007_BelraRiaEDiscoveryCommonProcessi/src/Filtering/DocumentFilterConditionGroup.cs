/*
 * Combines nested conditions and groups: Or needs any child to match, and every other group type
 * needs all of them. The XML element name decides which concrete class each child is read into.
 * Evaluation stops at the first child that settles the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class DocumentFilterConditionGroup : DocumentFilterConditionBase
	{
		[XmlAttribute("type")]
		public FilterConditionGroupType GroupType { get; set; }

		[XmlElement("DocumentCondition", typeof(DocumentFilterCondition))]
		[XmlElement("ConditionGroup", typeof(DocumentFilterConditionGroup))]
		public List<DocumentFilterConditionBase> Conditions { get; } = new List<DocumentFilterConditionBase>();

		public override bool IsMatch(IDocumentInfo documentInfo, DocumentMetaData metadata)
		{
			return GroupType == FilterConditionGroupType.Or
				? Conditions.Any(x => x.IsMatch(documentInfo, metadata))
				: Conditions.All(x => x.IsMatch(documentInfo, metadata));
		}

		public override void Validate()
		{
			// An empty group is rejected because All over no items is true and Any is false.
			if (Conditions?.Any() != true)
			{
				throw new FilteringRuleException("Group should have at least one condition");
			}
		}
	}

}
