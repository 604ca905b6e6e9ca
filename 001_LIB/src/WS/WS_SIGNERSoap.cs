using System.ServiceModel;

namespace LIB.WS
{
    /// <summary>
    /// Contract of the WS_SIGNER SOAP signing service (the channel objWebService builds). This
    /// library calls none of its operations; WCF builds no channel for a contract without one, so
    /// it carries a single HelloWorld that stands for them.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "WS.WS_SIGNERSoap")]
    public interface WS_SIGNERSoap
    {
        [OperationContract(Action = "http://tempuri.org/HelloWorld", ReplyAction = "*")]
        string HelloWorld();
    }
}
