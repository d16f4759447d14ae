namespace Master.Api
{
    /// <summary>
    /// Creates or updates the profile of an e-mail.
    /// </summary>
    public class rt_register_post
    {
        public string email { get; set; }
        public string title { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string nationality { get; set; }
        public string mobilePhone { get; set; }
        public string pass { get; set; }
        public string ip { get; set; }
    }
}
