/*
 * Two data-contract enums used by records and productions; each EnumMember value serializes by
 * name.
 */
using System.Runtime.Serialization;
namespace BelraRia.EDiscovery.Review.API.Contracts.V1
{
[DataContract]
public enum ReasonIsVirtualDto
{
[EnumMember]
IsMissing = 0,
[EnumMember]
IsHidden = 1,
}
[DataContract]
public enum ReviewProductionStateDto
{
[EnumMember]
Created = 0,
[EnumMember]
Failed = 1,
[EnumMember]
Canceled = 2,
[EnumMember]
Finished = 3,
[EnumMember]
Removed = 4
}
}
