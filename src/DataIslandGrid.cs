/*
 * Renders a DataSet as client-bound HTML: Render writes the data as an XML island with id
 * "xml"+ClientID, optionally an XSL island "xsl"+ClientID, then a table whose datasrc points at
 * the XML island, with header links that call sortColumn and footer links that page the table.
 * OnPreRender registers that script before Render runs. Columns, filled from the markup's inner
 * content, drive both the header cells and the body cells.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;

using System.ComponentModel.Design;
using ReflectionIT.Web.UI.WebControls.Design;

namespace ReflectionIT.Web.UI.WebControls
{	
    [
    ToolboxData("<{0}:DataIslandGrid runat=server></{0}:DataIslandGrid>"),
    Designer(typeof(DataIslandGridDesigner)),
	DefaultProperty("Columns"),
	ParseChildren(true, "Columns"),
	PersistChildren(false)
    ]
	public class DataIslandGrid : WebControl
	{
		private string _dataMember;
		private DataSet _dataSet;
		private bool _allowPaging = true;
		private bool _allowSorting = true;
		private int _cellPadding = -1;
		private int _cellSpacing = 0;
		private BoundColumnCollection _columns = new BoundColumnCollection();
		private int _pageSize = 10;
		
		public DataIslandGrid()
		{
			BorderWidth = new Unit(1);
		}
		
		
		[Category("Paging")]
		[DescriptionAttribute("Whether to turn on paging functionality in the DataIslandGrid")]
		[DefaultValue(true)]
		public virtual bool AllowPaging
		{
			get { return _allowPaging; }
            set { _allowPaging = value; }
		}

		[Category("Behaviour")]
		[DescriptionAttribute("Whether the column headers can be used to sort the associated datascource")]
		[DefaultValue(true)]
		public virtual bool AllowSorting
		{
			get { return _allowSorting; }
			set { _allowSorting = value; }
		}
		
		[Category("Layout")]
		[DescriptionAttribute("The padding within cells")]
		[DefaultValue(-1)]
		public virtual int CellPadding
		{
			get { return _cellPadding; }
			set { _cellPadding = value;}
		}
		
		[Category("Layout")]
		[DescriptionAttribute("The spacing between cells")]
		[DefaultValue(0)]
		public virtual int CellSpacing
		{
			get { return _cellSpacing; }
            set { _cellSpacing = value; }
		}
		
        [ 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceModeAttribute(PersistenceMode.InnerDefaultProperty),
        ]
		public virtual BoundColumnCollection Columns
		{
			get { return _columns; }
		}

        [DescriptionAttribute("The table used for binding")]
        [Category("Data")]
        [DefaultValue("")]
        public virtual string DataMember
        {
            get { return _dataMember; }
            set { _dataMember = value; }
        }

        [DescriptionAttribute("The DataSet that is used to populate the items in the grid.")]
        [Category("Data")]
        public virtual DataSet DataSet
        {
            get { return _dataSet; }
            set { _dataSet = value; }
		}

		/// <summary>
		/// Gives the first table when DataMember is null or empty, otherwise the table with that
		/// name; Render reads it only after checking that the DataSet is not null.
		/// </summary>
		protected virtual DataTable DataTable
		{
			get 
			{
				if (string.IsNullOrEmpty(DataMember)) return DataSet.Tables[0];
                else return DataSet.Tables[DataMember];
			}
		}

		/// <summary>
		/// Registers sortColumn only when the browser reports JavaScript support; the fixed key
		/// keeps one copy per page however many grids it holds. The script sets order-by on the
		/// XSL's first xsl:for-each to the requested column and transforms the XML island's root
		/// back into the same document.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			if (this.Page.Request.Browser.JavaScript)
			{
				StringBuilder sbScript = new StringBuilder();
				sbScript.Append("\n<script type='text/javascript' language='JavaScript'>\n");
				sbScript.Append("<!--\n");
				sbScript.Append("    function sortColumn(xmldoc, xsldoc, sortcol) {\n");
				sbScript.Append("         xsldoc.selectSingleNode(\"//xsl:for-each\").setAttribute(\"order-by\", sortcol);\n");
				sbScript.Append("         xmldoc.documentElement.transformNodeToObject(xsldoc.documentElement,xmldoc);\n");
				sbScript.Append("    }\n");
				sbScript.Append("// -->\n");
				sbScript.Append("</script>\n");
				
				this.Page.RegisterClientScriptBlock("SortDataIslandGrid", sbScript.ToString());
			}
		}

		[DescriptionAttribute("The number of items from the datasource to display per page")]
		[Category("Paging")]
		[DefaultValue(10)]
		public virtual int PageSize
		{
			get { return _pageSize; }
			set { _pageSize = value;}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Write the XML to get DataSets to databind
			if (_dataSet != null)
			{
				// The namespace is cleared while the XML is written and put back afterwards, so
				// the island's elements carry no namespace and the DataSet keeps its own.
				string nameSpace = DataSet.Namespace;
				DataSet.Namespace = "";

				writer.AddAttribute("id", "xml" + ClientID);
				writer.RenderBeginTag("XML");
				DataSet.WriteXml(writer, XmlWriteMode.IgnoreSchema);
				writer.RenderEndTag();
				DataSet.Namespace = nameSpace;
				
				if (AllowSorting)
				{
					// write xml for transform
					writer.AddAttribute("id", "xsl" + ClientID);
					writer.RenderBeginTag("XML");
					
					// The XSL nests a DataSetName element, an xsl:for-each that selects the
					// table's rows with order-by "?" for sortColumn to overwrite, and one element
					// per column holding xsl:value-of that column.
					writer.RenderBeginTag(DataSet.DataSetName);
                    writer.AddAttribute("order-by", "?");
					writer.AddAttribute("select", DataTable.TableName);
					writer.AddAttribute("xmlns:xsl", "http://www.w3.org/TR/WD-xsl");
					writer.RenderBeginTag("xsl:for-each");
					// WriteBeginTag and WriteEndTag write raw tags outside the Render tag stack,
					// so the row and column elements need no RenderEndTag; the three calls after
					// the loop close xsl:for-each, the DataSetName element and XML.
					writer.WriteBeginTag(DataTable.TableName);
					writer.Write('>');
					
					foreach(DataColumn col in DataTable.Columns)
					{
						writer.WriteBeginTag(col.ColumnName);
						writer.Write('>');
						writer.WriteBeginTag("xsl:value-of");
						writer.WriteAttribute("select", col.ColumnName);
						writer.Write('/');
						writer.Write('>');
						writer.WriteEndTag(col.ColumnName);
					}
					writer.WriteEndTag(DataTable.TableName);
					writer.RenderEndTag();
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
			}
			
			bool onDesignTime = (Site != null && Site.DesignMode);
			
			// At design time the table is drawn even without a DataSet, so its datasrc then names
			// an island that was not written.
			if (_dataSet != null || onDesignTime)
			{
				writer.AddAttribute("datasrc", "#xml" + ClientID);
				writer.AddAttribute("id", ClientID);
				
				
				writer.AddAttribute("CellPadding", CellPadding.ToString());
				writer.AddAttribute("CellSpacing", CellSpacing.ToString());
				
				if (AllowPaging) writer.AddAttribute("dataPageSize", PageSize.ToString());
				
				if (!BorderWidth.IsEmpty) writer.AddAttribute("border", BorderWidth.ToString());
                if (CssClass != String.Empty) writer.AddAttribute("class", CssClass);
				// ControlStyleCreated is checked first so that reading ControlStyle does not
				// create a style only to render it.
				if (ControlStyleCreated && (ControlStyle != null)) ControlStyle.AddAttributesToRender(writer);
                
				writer.RenderBeginTag("table");

				writer.RenderBeginTag("thead");
				writer.RenderBeginTag("tr");
				foreach (BoundColumn column in _columns)
				{
					if (!column.Width.IsEmpty) writer.AddAttribute("width", column.Width.ToString());  
					writer.RenderBeginTag("th");
					if (AllowSorting & column.Sortable) WriteSort(writer, column.DataField, column.HeaderText);
                    else writer.Write(HttpUtility.HtmlEncode(column.HeaderText));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
				
				writer.RenderBeginTag("tbody");
				
				// At design time this gives PageSize rows with paging on (10 by default) or 4
				// without; at run time it gives one row, whose cells carry the dataFld bindings.
				int rows = (onDesignTime ? (AllowPaging ? PageSize : 4) : 1);
				for (int i=0; i<rows; i++)
				{	
					writer.RenderBeginTag("tr");
					foreach (BoundColumn column in _columns) column.Render(writer);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				
				if (AllowPaging) 
				{
					writer.RenderBeginTag("tfoot");
					writer.RenderBeginTag("tr");

					// The paging cell spans every column; with three columns, colspan is "3".
					writer.AddAttribute("colspan", _columns.Count.ToString());
					writer.RenderBeginTag("th");
					WritePaging(writer, ".firstPage();", "<<");
					WritePaging(writer, ".previousPage();", "<");
					WritePaging(writer, ".nextPage();", ">");
					WritePaging(writer, ".lastPage();", ">>");
					writer.RenderEndTag();
					
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				
				writer.RenderEndTag();
			}
		}

		/// <summary>
		/// Writes one footer link that calls a method on the element whose id is ClientID, which is
		/// the table; for ClientID "grid1" and ".nextPage();" the href is
		/// "javascript:grid1.nextPage();". A trailing space separates the links.
		/// </summary>
		protected virtual void WritePaging(HtmlTextWriter writer, string function, string text)
		{
			writer.AddAttribute("href", "javascript:" + this.ClientID + function);  
			writer.RenderBeginTag("a");
			writer.Write(HttpUtility.HtmlEncode(text));
			writer.RenderEndTag();
			writer.Write(' ');
		}


        /// <summary>
        /// Builds a header link that passes both islands' documents and the field prefixed with
        /// '+'; for ClientID "grid1" and field "Name" the call is sortColumn(xmlgrid1.XMLDocument,
        /// xslgrid1.XMLDocument, '+Name'). The header text is HTML-encoded.
        /// </summary>
        protected virtual void WriteSort(HtmlTextWriter writer, string dataField, string headerText)
		{
			writer.AddAttribute("href", "javascript:sortColumn(xml" + this.ClientID + ".XMLDocument, xsl" + this.ClientID + ".XMLDocument, '+" + dataField + "');");  
			writer.RenderBeginTag("a");
			writer.Write(HttpUtility.HtmlEncode(headerText));
			writer.RenderEndTag();
			writer.Write(' ');
		}
	


	}
}
