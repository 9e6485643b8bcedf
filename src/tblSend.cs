/*
 * Row type holding endpoint and credentials for a message purpose, plus enterprise, company and
 * server values matching XMLXUSRequestString's arguments.
 */
namespace Library
{
    public class tblSend
    {
        public int id { get; set; }
        public int msgpurpose_id { get; set; }
        public string uri { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string type { get; set; }
        public string enterprise_id { get; set; }
        public string company_code { get; set; }
        public string server_id { get; set; }
    }
}
