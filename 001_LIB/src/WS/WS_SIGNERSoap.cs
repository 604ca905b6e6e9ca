using System.ServiceModel;

namespace LIB.WS
{
    /// <summary>
    /// Contract of the WS_SIGNER SOAP signing service (the channel objWebService builds); this
    /// library calls none of its operations.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "WS.WS_SIGNERSoap")]
    public interface WS_SIGNERSoap
    {
    }
}
