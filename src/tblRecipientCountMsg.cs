/*
 * Row type holding counts per message purpose: total, failed and successful sends, a procedure
 * count and a text collection of procedure names.
 */
using System;

namespace Library
{
    public class tblRecipientCountMsg
    {
        public int Id { get;set; }
        public int msgpurposeid { get;set; }
        public int totalmsgcount { get;set; }
        public int sendfail_msgcount { get; set; }
        public int sendsuccess_msgcount { get; set; }
        public int total_procedures { get; set; }
        public String procedures_name_collection { get; set; }
    }
}
