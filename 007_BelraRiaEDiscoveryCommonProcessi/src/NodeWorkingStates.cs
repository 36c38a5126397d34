/*
 * Bit flags for a node's space level and virtual status; distinct bits combine with OR.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    [Flags]
    public enum NodeWorkingStates
    {
        None = 0,
        EnoughSpace = 1,
        WarnSpace = 2,
        NotEnoughSpace = 4,
        IsVirtualNode = 64
    }
}
