namespace Master.Api
{
    /// <summary>
    /// A registration's profile. firstName is empty until the profile is made; an empty pin_password means the account cannot be used.
    /// </summary>
    public class rt_register_get
    {
        public string pin_password { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string title { get; set; }
        public string email { get; set; }
        public string mobilePhone { get; set; }
        public string nationality { get; set; }
    }
}
