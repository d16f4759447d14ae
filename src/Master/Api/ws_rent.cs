namespace Master.Api
{
    /// <summary>
    /// Holds name and maximum; price is a string here while maximum is a short.
    /// </summary>
    public class ws_rent
    {
        public string name { get; set; }
        public string price { get; set; }
        public short maximum { get; set; }
    }
}
