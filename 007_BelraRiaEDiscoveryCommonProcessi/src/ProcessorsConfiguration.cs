using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.Processors.Extensions;

namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// Represents configuration for different processors.
	/// Can create deep clone of self and get general information about processors' versions.
	/// </summary>
	public class ProcessorsConfiguration : IProcessorsConfiguration
	{
		/// <summary>
		/// The processors configuration tag.
		/// </summary>
		public const string ProcessorsConfigurationTag = "ProcessorsConfiguration";
		private const string ProcessorInfoTag = "ProcessorInfo";
		private const string ProcessorInfoNameAttribute = "Name";
		private const string ProcessorInfoInputPinsListTag = "InputPins";
		private const string ProcessorInfoOutputPinsListTag = "OutputPins";
		private const string ProcessorInfoPinTag = "Pin";
		private const string ProcessorInfoPinNameAttribute = "PinName";
		private const string ProcessorInfoOutputPinSourceRelationAttribute = "SourceRelation";
		private const string ProcessorInfoDescriptionTag = "Description";
		private const string ProcessorInfoSupportsConcurrencyAttribute = "SupportsConcurrency";

		private readonly List<ProcessorInfo> processorInfos = new List<ProcessorInfo>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessorsConfiguration"/> class.
		/// </summary>
		/// <param name="processorInfos">The processor infos.</param>
		public ProcessorsConfiguration(IEnumerable<ProcessorInfo> processorInfos)
		{
			// Materialises the sequence once, so a lazy query passed in, such as the clone
			// projection, is not re-evaluated on each read.
			this.processorInfos = processorInfos.ToList();
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="ProcessorsConfiguration"/> class from being created.
		/// </summary>
		protected ProcessorsConfiguration()
		{
		}

		/// <summary>
		/// Gets all processors.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<string> GetAllProcessors() => processorInfos.Select(pi => pi.Name).ToList();

		/// <summary>
		/// Gets the processors can process provided document.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <returns>New mutable list of processors can process provided document.</returns>
		public IEnumerable<string> GetApplicableProcessors(DocumentProcessingStepPattern document)
		{
			// A processor is never offered its own output, and a document whose type is unknown
			// matches every processor with at least one input pin.
			return processorInfos
					.Where(pi => document.DocumentProducer != pi.Name) // Don't use the same producer in input
					.Where(pi => pi.InputPins.Any(pin => pin.DocumentPattern == document.DocumentPattern || pin.DocumentPattern.IsAny() || document.IsSpecialDocumentUnknown()))
					.Select(pi=>pi.Name).ToList();
		}

		/// <summary>
		/// Gets the provided processor input pins.
		/// </summary>
		/// <param name="processorId">The processor identifier.</param>
		/// <returns>New immutable list of provided processor input pins.</returns>
		public IEnumerable<IInputPin> GetProcessorInputs(string processorId)
		{
			// Throws InvalidOperationException when no processor has this name; names are compared
			// exactly and the first match wins if duplicated.
			return processorInfos.First(p => p.Name == processorId).InputPins;
		}

		/// <summary>
		/// Gets the provided processor output pins.
		/// </summary>
		/// <param name="processorId">The processor identifier.</param>
		/// <returns>New immutable list of provided processor output pins.</returns>
		public IEnumerable<IOutputPin> GetProcessorOutputs(string processorId)
		{
			return processorInfos.First(p => p.Name == processorId).OutputPins;
		}

		/// <summary>
		/// Creates deep clone of self.
		/// </summary>
		/// <returns>New instance of processors' configuration.</returns>
		public IProcessorsConfiguration DeepClone()
		{
			// Each ProcessorInfo is cloned, so changes to the copy do not reach this instance's
			// processor entries.
			return new ProcessorsConfiguration(processorInfos.Select(i => i.DeepClone()));
		}

		/// <summary>
		/// Parses the specified x configuration.
		/// </summary>
		/// <param name="xConfiguration">The x configuration.</param>
		/// <returns>New instance of processors' configuration.</returns>
		public static ProcessorsConfiguration Parse(XElement xConfiguration)
		{
			xConfiguration.EnsureHasName(ProcessorsConfigurationTag);
			List<ProcessorInfo> infos = new List<ProcessorInfo>();
			// Only direct ProcessorInfo children are read; other elements are ignored, and an
			// empty configuration yields an instance with no processors.
			foreach (var xInfo in xConfiguration.Elements(ProcessorInfoTag))
			{
				// Description, InputPins and OutputPins must be present as elements and Name and
				// SupportsConcurrency as attributes, matching what ToXml writes.
				ProcessorInfo info = new ProcessorInfo(
					xInfo.GetAttributeValue(ProcessorInfoNameAttribute),
					xInfo.GetElement(ProcessorInfoDescriptionTag).Value,
					xInfo.GetBoolAttribute(ProcessorInfoSupportsConcurrencyAttribute),
					xInfo.GetElement(ProcessorInfoInputPinsListTag).Elements().Select(ParseInputPin),
					xInfo.GetElement(ProcessorInfoOutputPinsListTag).Elements().Select(ParseOutputPin)
				);
				infos.Add(info);
			}
			return new ProcessorsConfiguration(infos);
		}

		private static IInputPin ParseInputPin(XElement xPin)
		{
			xPin.EnsureHasName(ProcessorInfoPinTag);
			return new InputPin(
				xPin.GetAttributeValue(ProcessorInfoPinNameAttribute),
				DocumentPattern.Parse(xPin.Element(DocumentPattern.DocumentPatternTag))
				);
		}

		private static XElement SaveInputPin(IInputPin pin)
		{
			return new XElement(ProcessorInfoPinTag,
				new XAttribute(ProcessorInfoPinNameAttribute, pin.Name),
				pin.DocumentPattern.ToXml());
		}

		private static IOutputPin ParseOutputPin(XElement xPin)
		{
			xPin.EnsureHasName(ProcessorInfoPinTag);
			return new OutputPin(
				xPin.GetAttributeValue(ProcessorInfoPinNameAttribute),
				DocumentPattern.Parse(xPin.Element(DocumentPattern.DocumentPatternTag)),
				(SourceRelation)System.Enum.Parse(typeof(SourceRelation), xPin.GetAttributeValue(ProcessorInfoOutputPinSourceRelationAttribute))
			);
		}

		private static XElement SaveOutputPin(IOutputPin pin)
		{
			return new XElement(ProcessorInfoPinTag,
				new XAttribute(ProcessorInfoPinNameAttribute, pin.Name),
				new XAttribute(ProcessorInfoOutputPinSourceRelationAttribute, pin.SourceRelation),
				pin.DocumentPattern.ToXml());
		}

		/// <summary>
		/// Converts to XML.
		/// </summary>
		/// <returns></returns>
		public XElement ToXml()
		{
			// The element layout here must stay in step with Parse, ParseInputPin and
			// ParseOutputPin so a saved configuration reloads unchanged.
			return new XElement(ProcessorsConfigurationTag,
				processorInfos.Select(pi =>
					new XElement(ProcessorInfoTag,
						new XAttribute(ProcessorInfoNameAttribute, pi.Name),
						new XElement(ProcessorInfoDescriptionTag, pi.Description),
						new XAttribute(ProcessorInfoSupportsConcurrencyAttribute, pi.SupportsConcurrency),

						new XElement(ProcessorInfoInputPinsListTag,
							pi.InputPins.Select(SaveInputPin)
							),
						new XElement(ProcessorInfoOutputPinsListTag,
							pi.OutputPins.Select(SaveOutputPin)
							))));
		}
	}
}
