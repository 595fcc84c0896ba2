/*
 * Wraps a tree of MeasuresHierarchicalObject items as view models with a three-state check mark
 * stored in each item's Enabled value. The public constructor builds the whole tree recursively,
 * linking each child to its parent, and each node derives its own state from its children. A check
 * change goes through SetIsChecked, which pushes a definite value down to every descendant and has
 * the parent recompute, so a parent becomes null when its children disagree.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class MeasuresHierarchicalObjectViewModel : ControlViewModelBase
    {

        public List<MeasuresHierarchicalObjectViewModel> Children { get; set; }

        public MeasuresHierarchicalObject Data { get; set; }

        public MeasuresHierarchicalObjectViewModel Parent { get; set; }
        public string Text
        {
            get
            {
                return Data.Text;
            }
        }


        private bool isExpanded = false;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }

        private bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// A null Enabled, meaning mixed children, reads as enabled; setting this applies the value
        /// to the whole subtree and updates ancestors, as a check would.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (Data.Enabled != null)
                    return (bool)Data.Enabled;
                else
                    return true;
            }
            set
            {
                if (value != Data.Enabled)
                {
                    SetIsChecked(value, true, true);
                    RaisePropertyChanged("IsEnabled");
                }

            }
        }

        /// <summary>
        /// CheckedItem is sent before CanChanged is tested, so it goes out even when the change is
        /// refused; a refused change also sends UncheckedItem with the opposite value, and null
        /// stays null.
        /// </summary>
        public bool? IsChecked
        {
            get { return Data.Enabled; }
            set
            {
                Mediator.NotifyColleagues(ViewModelMessages.CheckedItem, new object[] { value, Data });
                if (Data.CanChanged != null && (bool)Data.CanChanged == true)
                    SetIsChecked(value, true, true);
                else
                    Mediator.NotifyColleagues(ViewModelMessages.UncheckedItem, new object[] { value == null ? (bool?)null : !value, Data });
            }
        }

        public bool HasItems
        {
            get
            {
                return Children.Count > 0;
            }
        }

        public MeasuresHierarchicalObjectViewModel(MeasuresHierarchicalObject obj) : this(obj, null)
        {

        }

        /// <summary>
        /// Children is assigned before the loop because each child's construction already calls
        /// this node's VerifyCheckState through Parent, which then sees only the children added so
        /// far; the final call recomputes from the full list.
        /// </summary>
        private MeasuresHierarchicalObjectViewModel(MeasuresHierarchicalObject obj, MeasuresHierarchicalObjectViewModel parent)
        {
            Data = obj;
            Parent = parent;
            Children = new List<MeasuresHierarchicalObjectViewModel>();
            foreach (var child in Data.Children.Select(c => new MeasuresHierarchicalObjectViewModel(c, this))) 
            {
                Children.Add(child);
            }
            VerifyCheckState();
        }

        void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == Data.Enabled)
                return;

            Data.Enabled = value;

            // Only a definite value is pushed down, and children are told not to update their
            // parent, so the recursion does not climb back up.
            if (updateChildren && Data.Enabled != null)
                Children.ForEach(c => c.SetIsChecked(Data.Enabled, true, false));

            if (updateParent && Parent != null)
                Parent.VerifyCheckState();

            RaisePropertyChanged("IsChecked");
        }

        /// <summary>
        /// Example: children true, true, false give true at index 0 and then null at index 2, while
        /// all true gives true. A leaf keeps its own value, and the result is not pushed back down.
        /// </summary>
        void VerifyCheckState()
        {
            bool? state = null;
            if (Children != null && Children.Count > 0)
            {
                for (int i = 0; i < Children.Count; ++i)
                {
                    bool? current = Children[i].IsChecked;
                    if (i == 0)
                        state = current;

                    else if (state != current)
                    {
                        state = null;
                        break;
                    }
                }
                SetIsChecked(state, false, true);
            }
        }
    }
}
