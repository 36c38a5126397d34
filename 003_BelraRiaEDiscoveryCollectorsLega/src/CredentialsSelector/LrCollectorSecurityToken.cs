using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector
{
  /// <summary>
  /// The credentials the collector uses for the review servers, stored as the CryptoSerializer
  /// token of this object.
  /// </summary>
  [DataContract]
  public class LrCollectorSecurityToken
  {
    [DataMember]
    public string UserName { get; set; }

    [DataMember]
    public string Password { get; set; }

    [DataMember]
    public string Domain { get; set; }
  }
}
