/*
 * Data holders for integration settings. RecipientIntegrationModel groups one message purpose and
 * recipient count row with lists of procedures, sends and XSLT files. IntegrationModel holds
 * sequences of each row type.
 */
using System.Collections.Generic;

namespace Library.Models
{
    public class RecipientIntegrationModel
    {
        /// <summary>
        /// Starts false unless a caller sets it.
        /// </summary>
        public bool isImport { get; set; } = false;
        public tblMessagePurposeConfiguration msgpurpose { get; set; }
        public List<tblProcedure> procedures { get; set; }
        public List<tblSend> sends { get; set; }
        public List<tblXsltFile> xsltFiles { get; set; }
        public tblRecipientCountMsg recipientcountmsg { get; set; }
    }
    public class IntegrationModel
    {
        public IEnumerable<tblMessagePurposeConfiguration> msgpurpose { get; set; }
        public IEnumerable<tblProcedure> procedures { get; set; }
        public IEnumerable<tblRecipientCountMsg> recipientcountmsg { get; set; }
        public IEnumerable<tblSend> send { get; set; }
        public IEnumerable<tblXsltFile> xsltFiles { get; set; }
    }
}
