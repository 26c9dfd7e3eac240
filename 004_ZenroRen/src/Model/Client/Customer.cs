namespace ZenroRen.Model.Client
{
    /// <summary>
    /// 客户（总部）信息
    /// </summary>
    public class Customer
    {
        public string CustomerGID { get; set; }
        public string Cust_no { get; set; }
        public int Cust_Number { get; set; }
        public string CustName { get; set; }
        public string Address { get; set; }
        public string Contacts { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Account { get; set; }
        public string PassWord { get; set; }
        public string Product { get; set; }
        public string Dog_no { get; set; }
        public string DogNoErrorMsg { get; set; }
        public string Security { get; set; }
        public string Db_name { get; set; }
        public bool IsRegister { get; set; }
        public string QRCode { get; set; }
    }
}
