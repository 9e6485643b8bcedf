/*
 * Row type linking a procedure and a recipient to a message purpose, with an active flag;
 * ProcedureId may be null.
 */
using System;

namespace Library
{
    public class tblMessagePurposeConfiguration
    {
        public int Id { get; set; }
        public int? ProcedureId { get; set; }
        public string RecipientId { get; set; }
        public string MessagePurpose { get; set; }
        public bool IsActive { get; set; }
        public String xml_recipient_id { get; set; }
    }
}
