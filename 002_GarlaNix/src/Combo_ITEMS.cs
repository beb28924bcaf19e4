/*
 * Plain data holder with a nullable integer ID and two string properties.
 */
namespace GarlaNix
{
    public class Combo_ITEMS
    {
        public int? ID { get; set; }
        public string VALUETEXT { get; set; }
        public string IconSource { get; set; }
    }
}
