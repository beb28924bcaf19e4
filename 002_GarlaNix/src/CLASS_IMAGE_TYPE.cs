/*
 * Mutable data holder with no logic of its own: an integer ID, kilobyte and pixel size limits, a
 * recoverable flag, and string settings for table, field and query text.
 */
namespace GarlaNix
{
    public class CLASS_IMAGE_TYPE
    {
        public int ID { get; set; }
        public string ImageTypeName { get; set; }
        public bool IsRecoverable { get; set; }
        public int maxSizeKB { get; set; }
        public int maxSizePixel { get; set; }
        public string ImageID { get; set; }
        public string ImageFieldTarget { set; get; }
        public string ImageFieldSource { set; get; }
        public string Table { set; get; }
        public string SelectQuery { set; get; }
        public string UpdateQuery { set; get; }
    };
}
