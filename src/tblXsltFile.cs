/*
 * Row type tying a message purpose to an XSLT file path and a description.
 */
namespace Library
{
        public class tblXsltFile
        {
            public int Id { get; set; }
            public int msgpurpose_id { get; set; }
            public string xsltFullPath { get; set; }
            public string description { get; set; }
        }
   
}
