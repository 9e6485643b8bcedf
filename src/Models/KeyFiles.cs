namespace Library.Models
{
    /// <summary>
    /// Values that identify one recipient's data. All are plain strings that are never checked
    /// here, so null or empty values are passed on as they are.
    /// </summary>
    public class KeyFiles
    {
        /// <summary>  
        /// Recipient ProxyAlias                    
        /// </summary>    
        public string recipientid { get; set; }
        /// <summary>  
        /// From Customer in CustomerTradingPartner settings on WISE.
        /// </summary>    
        public string companycode { get; set; }
        /// <summary>  
        /// From Login in CustomerTradingPartner settings on WISE.
        /// </summary>    
        public string entrerpriseid { get; set; }
        /// <summary>  
        /// From Server in CustomerTradingPartner settings on WISE.
        /// </summary>    
        public string serverid { get; set; }
        /// <summary>  
        /// DataProvider                    
        /// </summary>   
        public string DataProvider { get; set; }
        /// <summary>  
        /// DataSource                    
        /// </summary>    
        public string DataSource { get; set; }
    }
}
