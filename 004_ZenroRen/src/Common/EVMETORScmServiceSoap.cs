/*
 * Declares the single SOAP operation; ReplyAction "*" lets the client accept a reply that carries
 * any action.
 */
using System.ServiceModel;

namespace ZenroRen.Common
{
    /// <summary>
    /// 平台服务契约：一个方法，报文进，报文出（JSON）
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface EVMETORScmServiceSoap
    {
        [OperationContract(Action = "http://tempuri.org/DealWithMessageInfo", ReplyAction = "*")]
        string DealWithMessageInfo(string messageContent);
    }
}
