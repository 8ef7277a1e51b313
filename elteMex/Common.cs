/*
 * Helpers that apply one shared look and behaviour to WinForms DataGridViews, bind combo boxes,
 * and switch DevComponents edit panels and toolbars between a browsing state and an editing state.
 * Column helpers build text or combo columns from a name, caption, width and a small style code,
 * and each grid-format family funnels its short overloads into one full method that sets every
 * property. The panel helpers walk a GroupPanel's direct children plus the children of any
 * GroupPanel nested directly inside it, to lock, unlock or reset the input controls.
 * SetButtonEnable flips toolbar buttons so that one fixed group of names is usable only while
 * editing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.Editors;
using DevComponents.Editors.DateTimeAdv;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;

namespace elteMex
{
    /// <summary>
    /// Stateless holder of static helpers; nothing is stored between calls, so every method works
    /// only on the control it is given.
    /// </summary>
    public class Common
    {
        
        /// <summary>
        /// Short overloads fill in width 0 (keep the grid's default width), read-only true and
        /// style code 0 (no extra styling) wherever the caller leaves a value out.
        /// </summary>
        public static void DataGridAddColumn(DataGridView dgv, string name, string text)
        {
            DataGridAddColumn(dgv, name, text, 0, true, 0);
        }
        public static void DataGridAddColumn(DataGridView dgv, string name, string text,int size)
        {
            DataGridAddColumn(dgv, name, text, 0, true, size);
        }
        public static void DataGridAddColumn(DataGridView dgv, string name, string text, bool IsReadOnly)
        {
            DataGridAddColumn(dgv, name, text, 0, IsReadOnly, 0);
        }
        public static void DataGridAddColumn(DataGridView dgv, string name, string text, bool IsReadOnly,int size)
        {
            DataGridAddColumn(dgv, name, text, 0, IsReadOnly, size);
        }
        public static void DataGridAddColumn(DataGridView dgv, string name, string text, int width, bool IsReadOnly)
        {
            DataGridAddColumn(dgv, name, text, width, IsReadOnly, 0);
        }
        /// <summary>
        /// Builds one text column bound by name and appends it after any existing columns. Example:
        /// (dgv, "Qty", "Quantity", 80, false, 2) gives an editable column 80 wide whose cells are
        /// bold and red, because the red set by code 2 replaces the light blue set for editable
        /// columns.
        /// </summary>
        public static void DataGridAddColumn(DataGridView dgv, string name, string text, int width, bool IsReadOnly,int size)
        {
            DataGridViewTextBoxColumn newColumn = new DataGridViewTextBoxColumn();
            newColumn.Name = name;
            newColumn.DataPropertyName = name;
            newColumn.HeaderText = text;          
            newColumn.ReadOnly = IsReadOnly;
            // Editable columns get a light blue background so they stand out from read-only ones;
            // the grid header uses the same colour in the format methods below.
            if (!IsReadOnly)
            {
                newColumn.DefaultCellStyle.BackColor = Color.FromArgb(166, 222, 255);
            }
            // Style code: 1 means bold 12-point cells, 2 means bold plus a red background, -1
            // hides the column while keeping it bound, and any other value adds nothing.
            if (size == 1)
            {
                newColumn.DefaultCellStyle.Font = new Font("宋体", 12, FontStyle.Bold);
            }
            else if (size == 2)
            {
                newColumn.DefaultCellStyle.Font = new Font("宋体", 12, FontStyle.Bold);
                newColumn.DefaultCellStyle.BackColor = Color.Red;
            }
            else if (size == -1)
            {
                newColumn.Visible = false;
            }
            

            // Zero or a negative width leaves the width the grid assigns by default.
            if (width > 0)
            {
                newColumn.Width = width;
            }
            dgv.Columns.Add(newColumn);
        }

        /// <summary>
        /// Only DataPropertyName is taken from name; the column's Name is left unset, unlike the
        /// text column above. No items or data source are given here, so they must be set on the
        /// column before its cells can offer choices.
        /// </summary>
        public static void DataGridAddComboBoxColumn(DataGridView dgv, string name, string text,int width)
        {
            DataGridViewComboBoxColumn newColumn = new DataGridViewComboBoxColumn();
            newColumn.DataPropertyName = name;
            newColumn.HeaderText = text;
            if (width > 0)
            {
                newColumn.Width = width;
            }
            dgv.Columns.Add(newColumn);
        }

        /// <summary>
        /// Applies only to the columns present at the moment of the call; columns added later keep
        /// their default sort mode.
        /// </summary>
        public static void DataGridNotSort(DataGridView dgv)
        {
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }    
        }

        /// <summary>
        /// Display and value members are set before DataSource so the list is bound with the right
        /// members from the start instead of first binding with the defaults.
        /// </summary>
        public static void CmbBinding(ComboBox cmb, string value, string text, object listData)
        {
            cmb.DisplayMember = text;
            cmb.ValueMember = value;
            cmb.DataSource = listData;
        }

        /// <summary>
        /// Shorthand defaults: this one gives a read-only grid with multi-select, auto-sized
        /// columns and full-row selection; the one-flag overload turns multi-select off; the
        /// three-flag overload also lets the caller choose full-row selection.
        /// </summary>
        public static void FormatDataGridView(DataGridView dgv)
        {
            FormatDataGridView(dgv, true, false, true, true, true);
        }
        public static void FormatDataGridView(DataGridView dgv,bool isRead)
        {
            FormatDataGridView(dgv, isRead, false, false, true, true);
        }
        public static void FormatDataGridView(DataGridView dgv, bool isRead, bool fullRowSelect)
        {
            FormatDataGridView(dgv, isRead, false, false, true, fullRowSelect);
        }
        public static void FormatDataGridView(DataGridView dgv, bool isRead,bool generateCols, bool multiSelect, bool autoSizeColumn)
        {
            FormatDataGridView(dgv, isRead, generateCols, multiSelect, autoSizeColumn, true);
        }
        
        /// <summary>
        /// Full version that every FormatDataGridView overload reaches. Passing false for
        /// fullRowSelect or autoSizeColumn does not reset those modes, it just leaves whatever the
        /// grid already had.
        /// </summary>
        public static void FormatDataGridView(DataGridView dgv, bool isRead, bool generateCols, bool multiSelect, bool autoSizeColumn, bool fullRowSelect)
        {
            dgv.BackgroundColor = Color.White;
            dgv.AutoGenerateColumns = generateCols;
            dgv.AllowUserToAddRows = false;
            // Users may delete rows in this variant, while new-row entry is always switched off.
            dgv.AllowUserToDeleteRows = true;
            dgv.AllowUserToResizeRows = false;
            dgv.AllowUserToOrderColumns = true;
            if (fullRowSelect)
            {
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            if (autoSizeColumn)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            }
            // Visual header styles must be off, or the header back colour set below is ignored and
            // the system theme is drawn instead.
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.NotSet;
            //禁止列标题本身的调整功能
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            //设置dataGridView1中的所有列标题列的文字居中
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(230, 255, 255);
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(166, 222, 255);   
            // The fixed 30-pixel height works together with DisableResizing above, so neither the
            // user nor the grid changes it.
            dgv.ColumnHeadersHeight = 30;
            dgv.MultiSelect = multiSelect;
            dgv.RowHeadersVisible = true;
            dgv.ReadOnly = isRead;
        }
        /// <summary>
        /// 设置DataGridView的外观
        /// </summary>
        public static void FormatDataGridViewEx(DataGridView dgv,bool isRead,bool editMode)
        {
            FormatDataGridViewEx(dgv,  isRead, editMode, false, false, true);
        }
        public static void FormatDataGridViewEx(DataGridView dgv, bool isRead, bool editMode, bool generateCols)
        {
            FormatDataGridViewEx(dgv, isRead, editMode, generateCols, true, true);
        }
        public static void FormatDataGridViewEx(DataGridView dgv, bool isRead, bool editMode, bool generateCols, bool fullRowSelect)
        {
            FormatDataGridViewEx(dgv, isRead, editMode, generateCols, fullRowSelect, true);
        }
        /// <summary>
        /// 设置DataGridView的外观
        /// </summary>
        public static void FormatDataGridViewEx(DataGridView dgv,bool isRead,bool editMode, bool generateCols,bool fullRowSelect,bool autoSizeColumn)
        {
            // Same look as FormatDataGridView, but rows can never be deleted by the user and
            // multi-select is always off, whatever the caller passes.
            dgv.BackgroundColor = Color.White;
            dgv.AutoGenerateColumns = generateCols;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToResizeRows = false;
            dgv.AllowUserToOrderColumns = true;
            if (fullRowSelect)
            {
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            if (autoSizeColumn)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            }
            dgv.EnableHeadersVisualStyles = false;
            //设置列标题
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.NotSet;
            //禁止列标题本身的调整功能
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            //设置dataGridView1中的所有列标题列的文字居中
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(230, 255, 255);
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(166, 222, 255);   
            dgv.ColumnHeadersHeight = 30;
            dgv.MultiSelect = false;
            dgv.RowHeadersVisible = true;
            dgv.ReadOnly = isRead;
            // Edit-on-enter opens a cell editor as soon as the cell gets focus, so one click is
            // enough to type.
            if (editMode)
            {
                dgv.EditMode = DataGridViewEditMode.EditOnEnter;
            }
            // Attaching any DataError handler stops the grid from showing its default error
            // dialog; this handler does nothing, so formatting or binding errors in cells are
            // dropped without notice. Each call to this method attaches the handler once more.
            dgv.DataError += new DataGridViewDataErrorEventHandler(dgv_DataError);
        }

        private static void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }
       
        public static void FormatDataGridViewEdit(DataGridView dgv)
        {
            FormatDataGridViewEdit(dgv, false, false, true);
        }
        public static void FormatDataGridViewEdit(DataGridView dgv, bool generateCols, bool fullRowSelect)
        {
            FormatDataGridViewEdit(dgv, generateCols, fullRowSelect, true);
        }
        /// <summary>
        /// Editing layout: it leaves AllowUserToAddRows, delete rights, ReadOnly and the background
        /// as they are, and always sets edit-on-enter. Shorter overloads default to no generated
        /// columns, no full-row selection and visible row headers.
        /// </summary>
        public static void FormatDataGridViewEdit(DataGridView dgv, bool generateCols, bool fullRowSelect,bool showRowNum)
        {
            dgv.AutoGenerateColumns = generateCols;
            dgv.AllowUserToResizeRows = false;
            dgv.AllowUserToOrderColumns = true;
            if (fullRowSelect)
            {
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            dgv.EnableHeadersVisualStyles = false;
            //设置列标题
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.NotSet;
            //禁止列标题本身的调整功能
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            //设置dataGridView1中的所有列标题列的文字居中
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(230, 255, 255);
            dgv.ColumnHeadersHeight = 30;
            dgv.EditMode = DataGridViewEditMode.EditOnEnter;
            // Row headers widen to fit what they show, for example row numbers a caller writes
            // into them; showRowNum only controls whether that header column is visible.
            dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            dgv.RowHeadersVisible = showRowNum;      
        }

        //设置面板可用性
        public static void SetControlEnable(GroupPanel panel, bool isEnabled)
        {
            // Text boxes become read-only instead of disabled, so their text stays readable and
            // copyable; every other listed control type is enabled or disabled. Only visible
            // custom buttons of a text box are touched.
            foreach (Control control in panel.Controls)
            {
                if (control is TextBoxX)
                {
                    ((TextBoxX)control).ReadOnly = !isEnabled;
                    if (((TextBoxX)control).ButtonCustom.Visible)
                    {
                        ((TextBoxX)control).ButtonCustom.Enabled = isEnabled;
                    }
                    if (((TextBoxX)control).ButtonCustom2.Visible)
                    {
                        ((TextBoxX)control).ButtonCustom2.Enabled = isEnabled;
                    }                  
                }
                if (control is ComboBoxEx)
                {
                    ((ComboBoxEx)control).Enabled = isEnabled;
                }
                if (control is ComboTree)
                {
                    ((ComboTree)control).Enabled = isEnabled;
                }
                if (control is DateTimeInput)
                {
                    ((DateTimeInput)control).Enabled = isEnabled;
                }
                if (control is IntegerInput)
                {
                    ((IntegerInput)control).Enabled = isEnabled;
                }
                if (control is DoubleInput)
                {
                    ((DoubleInput)control).Enabled = isEnabled;
                }
                if (control is ButtonX)
                {
                    ((ButtonX)control).Enabled = isEnabled;
                }
                if (control is CheckBoxX)
                {
                    ((CheckBoxX)control).Enabled = isEnabled;
                }
                // Radio buttons are handled only at this top level; the nested loop below does not
                // include them.
                if (control is RadioButton)
                {
                    ((RadioButton)control).Enabled = isEnabled;
                }

                // Goes exactly one level into a nested GroupPanel; panels inside that inner panel
                // are not visited.
                if (control is GroupPanel)
                {
                    foreach (Control control1 in ((GroupPanel)control).Controls)
                    {
                        if (control1 is TextBoxX)
                        {
                            ((TextBoxX)control1).ReadOnly = !isEnabled;
                            if (((TextBoxX)control1).ButtonCustom.Visible)
                            {
                                ((TextBoxX)control1).ButtonCustom.Enabled = isEnabled;
                            }
                            if (((TextBoxX)control1).ButtonCustom2.Visible)
                            {
                                ((TextBoxX)control1).ButtonCustom2.Enabled = isEnabled;
                            }
                        }
                        if (control1 is ComboBoxEx)
                        {
                            ((ComboBoxEx)control1).Enabled = isEnabled;
                        }
                        if (control1 is ComboTree)
                        {
                            ((ComboTree)control1).Enabled = isEnabled;
                        }
                        if (control1 is DateTimeInput)
                        {
                            ((DateTimeInput)control1).Enabled = isEnabled;
                        }
                        if (control1 is IntegerInput)
                        {
                            ((IntegerInput)control1).Enabled = isEnabled;
                        }
                        if (control1 is DoubleInput)
                        {
                            ((DoubleInput)control1).Enabled = isEnabled;
                        }
                        if (control1 is ButtonX)
                        {
                            ((ButtonX)control1).Enabled = isEnabled;
                        }
                        if (control1 is CheckBoxX)
                        {
                            ((CheckBoxX)control1).Enabled = isEnabled;
                        }
                    } 
                }
            }
        }

        //清空面板
        public static void SetControlClear(GroupPanel panel)
        {
            // Clears inputs in the panel and in GroupPanels one level down; buttons, check boxes
            // and radio buttons are left unchanged.
            foreach (Control control in panel.Controls)
            {
                if (control is TextBoxX)
                {
                    ((TextBoxX)control).Text = string.Empty;
                }
                // Index -1 removes the selection so the combo shows no item.
                if (control is ComboBoxEx)
                {
                    ((ComboBoxEx)control).SelectedIndex = -1;
                }
                if (control is ComboTree)
                {
                    ((ComboTree)control).SelectedIndex = -1 ;
                }
                if (control is DateTimeInput)
                {
                    DateTimeInput input = (DateTimeInput)control;
                    // Date fields are reset to the current local time, not emptied, written in
                    // year-month-day hour:minute:second form.
                    input.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (control is IntegerInput)
                {
                    ((IntegerInput)control).Text = "";
                }
                if (control is DoubleInput)
                {
                    ((DoubleInput)control).Text = "";
                }

                if (control is GroupPanel)
                {
                    foreach (Control control1 in ((GroupPanel)control).Controls)
                    {
                        if (control1 is TextBoxX)
                        {
                            ((TextBoxX)control1).Text = string.Empty;
                        }
                        if (control1 is ComboBoxEx)
                        {
                            ((ComboBoxEx)control1).SelectedIndex = -1;
                        }
                        if (control1 is ComboTree)
                        {
                            ((ComboTree)control1).SelectedIndex = -1;
                        }
                        if (control1 is DateTimeInput)
                        {
                            DateTimeInput input = (DateTimeInput)control1;
                            input.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        if (control1 is IntegerInput)
                        {
                            ((IntegerInput)control1).Text = "";
                        }
                        if (control1 is DoubleInput)
                        {
                            ((DoubleInput)control1).Text = "";
                        }
                    } 
                }
   
            }
        }
        /// <summary>
        /// Switches toolbar buttons between two modes by name; items that are not ButtonItem are
        /// skipped.
        /// </summary>
        public static void SetButtonEnable(Bar bar, int state)
        {
            foreach (Object obj in bar.Items)
            {

                //设置按钮工具条可用性
                if (obj is ButtonItem)
                {
                    ButtonItem item = (ButtonItem)obj;
                    // State 0 (browsing): the six save, cancel, reference, order and card buttons
                    // are disabled and every other button is enabled.
                    if (state == 0)
                    {
                        if (item.Name == "btnSave" || item.Name == "btnCancel" || item.Name == "btnRef" || item.Name == "btnRefOrder" || item.Name == "btnOrder" || item.Name == "btnSaveCard")
                        {
                            item.Enabled = false;
                        }
                        else
                        {
                            item.Enabled = true;
                        }
                    }
                    else if (state == 1 || state == 2)
                    {
                        // States 1 and 2 both mean editing and produce the same result: the six
                        // named buttons are enabled and all others disabled. Any state other than
                        // 0, 1 or 2 leaves every button as it was.
                        if (item.Name == "btnSave" || item.Name == "btnCancel" || item.Name == "btnRef" || item.Name == "btnRefOrder" || item.Name == "btnOrder" || item.Name == "btnSaveCard")
                        {
                            item.Enabled = true;
                        }
                        else
                        {
                            item.Enabled = false;
                        }
                    }
                }
            } 
        }
    }
}
