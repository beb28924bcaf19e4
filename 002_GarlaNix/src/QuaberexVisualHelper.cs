/*
 * Static helpers that walk the WPF visual tree through VisualTreeHelper. Three of them search
 * downward: for the first descendant of a type, for the first descendant with a given Name, and
 * for every descendant of a type, yielded lazily. One walks upward to the nearest ancestor of a
 * type. All of them follow visual children and parents only, so elements held outside the visual
 * tree, such as a closed popup's content, are not reached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;



namespace GarlaNix
{
    public static class QuaberexVisualHelper
    {
        /// <summary>
        /// Depth-first search in which each child and then its whole subtree is checked before the
        /// next sibling, so the first match in that order wins. The parent itself is never tested,
        /// and the result is null when nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(this Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }            
            return child;
        }

        

        /// <summary>
        /// Returns the nearest ancestor of type T, never the child itself. The result is null for a
        /// null child or when the root is reached without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            if (child == null)
            {
                return null;
            }

            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
            {
                return null;
            }

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion to proceed with next level
                return FindParent<T>(parentObject);
            }
        }


        /// <summary>
        /// Compares each child's Name value. A child whose name matches but which is not a T
        /// returns null at once, ending the whole search instead of looking further.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                string controlName = child.GetValue(Control.NameProperty) as string;
                if (controlName == name)
                {
                    return child as T;
                }
                else
                {
                    T result = FindVisualChildByName<T>(child, name);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }






        /// <summary>
        /// A lazy iterator: nothing is walked until the result is enumerated. Each match is yielded
        /// before its own descendants, so nested matches follow their ancestor. A null root yields
        /// nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

    }
}
