// Stand-in for the three commercial grid controls the plug-in's settings editor uses (not served
// by any registry). They hand the work to WinForms' own UserControl and PropertyGrid, with only
// the members the editor calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }
}

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// Shows the selected object's properties with their display names, categories and
    /// descriptions
    /// </summary>
    public class PropertyGridControl : PropertyGrid, ISupportInitialize
    {
        public PropertyGridControl()
        {
            OptionsView = new PropertyGridOptionsView(this);
            HelpVisible = false;
            ToolbarVisible = false;
        }

        public PropertyGridOptionsView OptionsView { get; private set; }

        /// <summary>
        /// Commits a value being edited: the grid's edit box commits when the focus leaves it
        /// </summary>
        public void CloseEditor()
        {
            if (ContainsFocus && Parent != null)
                Parent.SelectNextControl(this, true, false, true, true);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class PropertyGridOptionsView
    {
        readonly PropertyGrid _grid;

        internal PropertyGridOptionsView(PropertyGrid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// False lists the properties without category rows
        /// </summary>
        public bool ShowRootCategories
        {
            get { return _grid.PropertySort != PropertySort.Alphabetical; }
            set { _grid.PropertySort = value ? PropertySort.CategorizedAlphabetical : PropertySort.Alphabetical; }
        }
    }

    /// <summary>
    /// Shows the description of the row selected in its grid
    /// </summary>
    public class PropertyDescriptionControl : Label
    {
        PropertyGridControl _grid;

        public PropertyGridControl PropertyGrid
        {
            get { return _grid; }
            set
            {
                if (_grid != null)
                {
                    _grid.SelectedGridItemChanged -= Grid_SelectedGridItemChanged;
                    _grid.SelectedObjectsChanged -= Grid_SelectedObjectsChanged;
                }
                _grid = value;
                if (_grid != null)
                {
                    _grid.SelectedGridItemChanged += Grid_SelectedGridItemChanged;
                    _grid.SelectedObjectsChanged += Grid_SelectedObjectsChanged;
                }
            }
        }

        void Grid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            ShowDescription(e.NewSelection);
        }

        void Grid_SelectedObjectsChanged(object sender, System.EventArgs e)
        {
            ShowDescription(_grid.SelectedGridItem);
        }

        void ShowDescription(GridItem row)
        {
            PropertyDescriptor descriptor = row == null ? null : row.PropertyDescriptor;
            Text = descriptor == null ? "" : descriptor.Description;
        }
    }
}
