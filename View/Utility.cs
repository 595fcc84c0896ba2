using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DR60Configurator.View
{
    /// <summary>
    /// Helpers for flattening grouped collection views and walking the visual and logical trees.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// DataGrid'e bagli ICollectionView'daki tum bekleyen elemanlarini verilen elemanlara cevirir
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public static ObservableCollection<T> GetItems<T>(ReadOnlyObservableCollection<object> items)
        {
            ObservableCollection<T> elems = new ObservableCollection<T>();
            foreach (var item in items)
            {
                CollectionViewGroup group = item as CollectionViewGroup;
                if (group != null)
                {
                    // Groups are flattened depth-first, so leaf items come out in display order.
                    foreach (T elem in GetItems<T>(group.Items))
                    {
                        elems.Add(elem);
                    }
                }

                // A group that is also a T is added after its own contents.
                if (item is T)
                    elems.Add((T)item);

            }

            return elems;
        }

        /// <summary>
        /// Depth is taken from the first entry only, assuming every branch is grouped to the same
        /// depth. Example: two levels of grouping return 3, and an ungrouped list or an empty one
        /// returns inLevel.
        /// </summary>
        public static int GetLevel<T>(ReadOnlyObservableCollection<object> items, int inLevel = 1)
        {
            foreach (var item in items)
            {
                CollectionViewGroup group = item as CollectionViewGroup;
                if (group != null)
                {
                    if (group.IsBottomLevel)
                        return inLevel;
                    else
                        return GetLevel<T>(group.Items, ++inLevel);
                }

                if (item is T)
                    return inLevel;

            }
            return inLevel;
        }

        /// <summary>
        /// will help to find the type of parent of child if it exists
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                //use recursion to proceed with next level
                return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// this method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent"/> method, which also
        /// supports content elements. Do note, that for content element,
        /// this method falls back to the logical tree of the element.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            // Content elements are not Visuals, so VisualTreeHelper.GetParent would throw for
            // them; they take their parent from the content or logical tree.
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Function to find a visual child of a certain type
        /// </summary>
        /// <typeparam name="T">Visual</typeparam>
        /// <param name="parent">Visual</param>
        /// <returns>T</returns>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search: returns the first match, checking each child before its
            // siblings' subtrees; default(T) when none is found.
            T child = default(T);
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = visual as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(visual); //Recursively drill down the tree
                    if (child != null)
                        break;
                }
                else
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Collects every match, including matches nested inside other matches, appending to the
        /// caller's list.
        /// </summary>
        public static void GetVisualChild<T>(Visual parent,List<T> children) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                T child = visual as T;
                if (child != null)
                {
                    children.Add(child);
                }
                GetVisualChild<T>(visual, children); //Recursively drill down the tree
            }
        }

        /// <summary>
        /// Invokes the action on each descendant of the searched type
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="action"></param>
        public static void  TraverseVisualTree<TSearch>(DependencyObject reference,Action<TSearch> action ) where TSearch : class
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(reference);
            if (childrenCount == 0)
                return;

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(reference, i);

                // A match is not searched further, so matches nested inside it are skipped.
                if (child is TSearch)
                {
                    action(child as TSearch);
                }
                else
                {
                    TraverseVisualTree<TSearch>(child, action);
                }
            }
        }

        /// <summary>
        /// Invokes the action on each descendant of the searched type, not descending below elements of the stop type
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="action"></param>
        public static void TraverseVisualTree<TSearch,TStop>(DependencyObject reference, Action<TSearch> action) where TSearch : class where TStop:class
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(reference);
            // The stop element's own children are never visited, but a stop element that is itself
            // a TSearch is still passed to the action by its parent.
            if (childrenCount == 0 || reference is TStop)
                return;

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(reference, i);

                if (child is TSearch)
                {
                    action(child as TSearch);
                }
                else
                {
                    TraverseVisualTree<TSearch, TStop>(child, action);
                }
            }
        }
    }
}
