/*
 * Flag values for a matter's shared-location space and availability; each is a distinct bit so
 * states combine with bitwise OR, and bit 32 is not assigned.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    [Flags]
    public enum MatterWorkingStates
    {
        None = 0,
        SharedLocationEnoughSpace = 1,
        SharedLocationWarnSpace = 2,
        SharedLocationNotEnoughSpace = 4,
        SharedLocationAvailable = 8,
        SharedLocationUnavailable = 16,
        SharedLocationUnavailableMarkAsDeleted = 64
    }
}
