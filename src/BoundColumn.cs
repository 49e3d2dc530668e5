/*
 * Describes one grid column and writes its body cell: Render emits a td with optional width and
 * class and, inside it, a div whose dataFld attribute names DataField. The owning grid reads
 * Width, Sortable and HeaderText for the header cell and calls Render once for each body row.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ReflectionIT.Web.UI.WebControls
{
    /// <summary>
    /// BoundColumn describes a column refering to a real datasource.
    /// Each column has a header
    /// </summary>
    [
    PersistenceModeAttribute(PersistenceMode.InnerDefaultProperty),
    ToolboxItem(false),
    ]
    public class BoundColumn
    {
        private string _dataField;
        private string _headerText;
        private string _cssClass;

        [DescriptionAttribute("The CSS Class name applied to this column")]
        [Category("Appearance")]
        [DefaultValue("")]
        public string CssClass
        {
            get { return _cssClass; }
            set { _cssClass = value; }
        }

        /// <summary>
        /// Defaults to true; the grid turns the header into a sort link only when this and the
        /// grid's own AllowSorting are both true.
        /// </summary>
        [DescriptionAttribute("Wheter the column is sortable")]
        [Category("Behaviour")]
        [DefaultValue(true)]
        public bool Sortable
        {
            get { return _sortable; }
            set { _sortable = value; }
        }

        [DescriptionAttribute("Width of the column")]
        [Category("Layout")]
        [DefaultValue(typeof(Unit), "")]
        public virtual Unit Width 
        {
            get { return _width; }
            set { _width = value;}
        }

        [DescriptionAttribute("Text displayed in the header section of the column")]
        [Category("Appearance")]
        [DefaultValue("")]
        public string HeaderText 
        {
            get { return _headerText; }
            set { _headerText = value; }
        }


        /// <summary>
        /// Unit.Empty makes Width.IsEmpty true, so no width attribute is written on either the th
        /// or the td until a width is set.
        /// </summary>
        private Unit _width = Unit.Empty;
        private bool _sortable = true;


        [DefaultValue("")]
        [DescriptionAttribute("The name of the field to bind to the BoundColumn.")]
        [Category("Data")]
        public string DataField
        {
            get { return _dataField; }
            set { _dataField = value; }
        }

       
        /// <summary>
        /// Attributes queued with AddAttribute attach to the next RenderBeginTag, so width and
        /// class land on the td and dataFld on the div; the two RenderEndTag calls close the div
        /// first and then the td.
        /// </summary>
        public virtual void Render(HtmlTextWriter writer)
        {
            if (!Width.IsEmpty) writer.AddAttribute("width", Width.ToString());  
            // An unset (null) or empty CssClass adds no class attribute.
            if( !string.IsNullOrEmpty(CssClass) ) writer.AddAttribute("class", CssClass);  

            writer.RenderBeginTag("td");

            writer.AddAttribute("dataFld", DataField);
            writer.RenderBeginTag("div");
            writer.Write("abc");
            writer.RenderEndTag();
            
            writer.RenderEndTag();
        }
    }
}
