/*
 * Searches the visual tree below an element, depth first, and returns the first ScrollViewer it
 * finds. A null element or a tree without one yields null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarlaNix
{
    class ScrollViewerHelper
    {
        public static ScrollViewer GetScrollViewer(UIElement element)
        {
            if (element == null)
                return null;

            ScrollViewer retour = null;
            // The element itself is never tested, only its descendants. The loop stops as soon as
            // retour is set.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element) && retour == null; i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is ScrollViewer)
                {
                    retour = (ScrollViewer)(VisualTreeHelper.GetChild(element, i));
                }
                else
                {
                    // A child that is not a UIElement is passed on as null, and the recursive call
                    // returns null for it.
                    retour = GetScrollViewer(VisualTreeHelper.GetChild(element, i) as UIElement);
                }
            }
            return retour;
        }
    }
}
