/*
 * Event data for a boolean value on one output pin of one processor changing from OldValue to
 * NewValue; all four properties are set only by the constructor.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class FurtherProcessingChangedEventArgs : EventArgs
    {
        public string ProcessorId { get; private set; }
        public string OutputPinName { get; private set; }
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        public FurtherProcessingChangedEventArgs(string processorId, string outputPinName, bool oldValue,
          bool newValue)
        {
            ProcessorId = processorId;
            OutputPinName = outputPinName;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
