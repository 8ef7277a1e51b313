/*
 * Adds sorting to BindingList. A bound grid calls ApplySortCore with a property and a direction,
 * the list is sorted in place, and a Reset notice tells bound controls to redraw.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace SR.Common
{
    /// <summary>
    /// 表格绑定用的列表，可按列排序（点列头排序，再点反向）
    /// </summary>
    public class BindingCollection<T> : BindingList<T>
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// BindingList wraps the given list instead of copying it, so sorting also reorders the
        /// caller's list.
        /// </summary>
        public BindingCollection(List<T> list) : base(list)
        {
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        /// <summary>
        /// 按属性值排序：字符串、数字、日期按其自身比较，空值在前
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Descending order multiplies each comparison result by -1. Comparer.Default puts null
            // first and throws if the two values cannot be compared with each other.
            int sign = direction == ListSortDirection.Ascending ? 1 : -1;
            ((List<T>)Items).Sort((a, b) => sign * Comparer.Default.Compare(prop.GetValue(a), prop.GetValue(b)));
            isSorted = true;
            sortProperty = prop;
            sortDirection = direction;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Clearing the sort does not restore the earlier row order.
            isSorted = false;
            sortProperty = null;
        }
    }
}
