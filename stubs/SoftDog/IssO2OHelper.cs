// Stand-in for the licence dongle reader (a USB "soft dog" and its vendor library), a device these
// machines don't have. It looks for no device and takes no setting: it always answers that no
// dongle is present, so the caller sends its DogNoErrorMsg instead of a dongle number.
using ZenroRen.Core;
using ZenroRen.Model;

namespace ZenroRen.SoftDog
{
    public class IssO2OHelper
    {
        public static ResponseInfo GetDogNO(AssistantHelper helper)
        {
            return new ResponseInfo() { Success = false, Message = "未检测到加密狗。" };
        }
    }
}
