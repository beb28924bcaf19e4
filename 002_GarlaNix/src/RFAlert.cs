/*
 * Alert data whose colorString gives the ColorEnum name of Color, computed again on each read.
 */
using System.Windows;

namespace GarlaNix
{
    public class RFAlert
    {
        public string Message { get; set; }
        public string MessageResource { get; set; }
        public ColorEnum Color { get; set; }
        public string colorString { get { return Color.ToString(); } }
        public bool OnRightSide { get; set; }
    }
}
