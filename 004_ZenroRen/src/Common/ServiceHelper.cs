/*
 * Sends one message to the SaaS document service and turns its JSON reply into a ServiceResponse.
 * CustNo and MessageNo are attached as outgoing SOAP headers inside an operation scope. The call
 * runs with no synchronization context, and the previous context is put back afterwards. Every
 * exception is folded into the returned object as Success false plus an error message.
 */
using System;
using ZenroRen.Model;
using System.ServiceModel;
using System.Threading;
using ZenroRen.Core.Utils;
using System.ServiceModel.Channels;

namespace ZenroRen.Common
{
    /// <summary>
    /// 调用Service封装
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// 调用Saas单据上传服务上传数据
        /// </summary>
        /// <param name="messageNo">报文格式</param>
        /// <param name="custNo">客户端号</param>
        /// <param name="messageContent"></param>
        /// <returns></returns>
        public static ServiceResponse SendEVMETORRequest(string messageNo, string custNo, string messageContent)
        {
            // This default object is returned only when the call or deserialization throws; on
            // success it is replaced by the deserialized reply.
            ServiceResponse response = new ServiceResponse();
            //创建WebService对象
            var service = new EVMETORScmServiceClient();

            // Headers added while this scope is active apply only to calls made within it on this
            // client's channel.
            using (new OperationContextScope(service.InnerChannel))
            {
                //设置OperationContext对象下面的OutgoingMessageHeaders属性
                if (OperationContext.Current.OutgoingMessageHeaders.FindHeader("CustNo", "http://tempuri.org") < 0)
                {
                    OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("CustNo", "http://tempuri.org", custNo));
                }
                // FindHeader returns a negative index when the header is absent, so each header is
                // added at most once.
                if (OperationContext.Current.OutgoingMessageHeaders.FindHeader("MessageNo", "http://tempuri.org") < 0)
                {
                    OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader("MessageNo", "http://tempuri.org", messageNo));
                }

                string resultValue = string.Empty;
                // Mono's WCF client, called on a thread with WinForms' synchronization context, now
                // and then waits out its timeout for a reply it had: the call is made without it.
                SynchronizationContext context = SynchronizationContext.Current;
                // Cleared immediately before the call and restored in finally, so the caller's
                // context survives even when the call throws.
                SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    //调用WebService
                    resultValue = service.DealWithMessageInfo(messageContent);
                    // If deserialization throws, the assignment never happens and the catch sets
                    // the error on the initial response.
                    response = JsonHelper.DeserializeJsonToObject<ServiceResponse>(resultValue);
                }
                catch (Exception ex)
                {
                    response.Success = false;
                    response.ErrorMessage = "发送SISS服务失败，原因：" + ex.Message;
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
            }

            // Returns either the service's own response, with whatever Success it reports, or the
            // local error response.
            return response;

        }
    }
}
