namespace EVMETOR.Balance
{
    /// <summary>
    /// 电子秤工厂 (RetailGlobal.EvmetorBalanceFatory). Nothing in the sources calls a member of it.
    /// </summary>
    public class EvmetorBalanceFatory
    {
    }
}
