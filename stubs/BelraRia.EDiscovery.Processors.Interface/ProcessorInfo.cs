// Stand-in for the platform's processor description (Processors.Interface): a processor's name and
// the document patterns of its input and output pins.
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public class ProcessorInfo
    {
        public ProcessorInfo(string name, string description, bool supportsConcurrency, IEnumerable<IInputPin> inputPins, IEnumerable<IOutputPin> outputPins)
        {
            Name = name;
            Description = description;
            SupportsConcurrency = supportsConcurrency;
            InputPins = inputPins.ToList().AsReadOnly();
            OutputPins = outputPins.ToList().AsReadOnly();
        }

        public string Name { get; }
        public string Description { get; }
        public bool SupportsConcurrency { get; }
        public IReadOnlyList<IInputPin> InputPins { get; }
        public IReadOnlyList<IOutputPin> OutputPins { get; }
    }

    public interface IInputPin
    {
        string Name { get; }
        DocumentPattern DocumentPattern { get; }
    }

    public interface IOutputPin
    {
        string Name { get; }
        DocumentPattern DocumentPattern { get; }
        SourceRelation SourceRelation { get; }
    }

    public class InputPin : IInputPin
    {
        public InputPin(string name, DocumentPattern documentPattern)
        {
            Name = name;
            DocumentPattern = documentPattern;
        }

        public string Name { get; }
        public DocumentPattern DocumentPattern { get; }
    }

    public class OutputPin : IOutputPin
    {
        public OutputPin(string name, DocumentPattern documentPattern, SourceRelation sourceRelation)
        {
            Name = name;
            DocumentPattern = documentPattern;
            SourceRelation = sourceRelation;
        }

        public string Name { get; }
        public DocumentPattern DocumentPattern { get; }
        public SourceRelation SourceRelation { get; }
    }
}
