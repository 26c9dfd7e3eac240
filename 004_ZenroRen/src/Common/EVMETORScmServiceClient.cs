/*
 * WCF client for the contract; the parameterless constructor takes its endpoint from
 * configuration, and each call goes through the channel that ClientBase opens on first use.
 */
using System.ServiceModel;

namespace ZenroRen.Common
{
    /// <summary>
    /// 平台服务客户端，终结点见 ZenroRen.exe.config 的 system.serviceModel/client
    /// </summary>
    public class EVMETORScmServiceClient : ClientBase<EVMETORScmServiceSoap>, EVMETORScmServiceSoap
    {
        public EVMETORScmServiceClient()
        {
        }

        public string DealWithMessageInfo(string messageContent)
        {
            return Channel.DealWithMessageInfo(messageContent);
        }
    }
}
