/*
 * Row type naming a procedure together with its assembly file, class name and output folder.
 */
namespace Library
{
    public class tblProcedure
    {
        public int Id { get; set; }
        public string procedureName { get; set; }
        public string dllFile { get; set; }
        public string className { get; set; }
        public string outputFolder { get; set; }
    }
}
