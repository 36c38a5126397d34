// Stand-in for the platform's processor extension methods (Processors.Interface.Processors.Extensions).
using System.Linq;

namespace BelraRia.EDiscovery.Processors.Interface.Processors.Extensions
{
    public static class ProcessorInfoExtensions
    {
        /// <summary>
        /// A copy with its own pin objects.
        /// </summary>
        public static ProcessorInfo DeepClone(this ProcessorInfo info)
        {
            return new ProcessorInfo(info.Name, info.Description, info.SupportsConcurrency,
                info.InputPins.Select(pin => (IInputPin)new InputPin(pin.Name, pin.DocumentPattern)),
                info.OutputPins.Select(pin => (IOutputPin)new OutputPin(pin.Name, pin.DocumentPattern, pin.SourceRelation)));
        }
    }
}
