using System.Collections.Generic;
using System.ComponentModel;

namespace SR.Common
{
    /// <summary>
    /// 表格绑定用的列表
    /// </summary>
    public class BindingCollection<T> : BindingList<T>
    {
        public BindingCollection(List<T> list) : base(list)
        {
        }
    }
}
