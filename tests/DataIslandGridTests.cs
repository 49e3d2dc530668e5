/*
 * Tests the DataIslandGrid web control by giving it a small DataSet and checking the HTML it
 * writes. Most tests build the grid through shared helpers that add two bound columns, render it
 * with RenderControl, and search the markup for substrings. The script test instead runs the grid
 * inside a page request, so work done during the page life cycle, such as registering client
 * script, takes place. A design-mode site covers the designer preview when there is no data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

namespace ReflectionIT.Web.UI.WebControls.Tests
{
    public class DataIslandGridTests
    {
        /// <summary>
        /// The tests' expected element names (Person, Name, City) and placeholder counts depend on
        /// this table and its two columns.
        /// </summary>
        static DataSet People()
        {
            DataSet ds = new DataSet("People");
            DataTable table = ds.Tables.Add("Person");
            table.Columns.Add("Name");
            table.Columns.Add("City");
            table.Rows.Add("Ann", "Oslo");
            table.Rows.Add("Bob", "Rome");
            return ds;
        }

        static DataIslandGrid Grid(DataSet ds)
        {
            // ID "g" produces the island ids the tests look for ("xmlg", "xslg") and the "g."
            // pager calls. The Name column carries width and class, and the City column is not
            // sortable, so each column exercises a different header path.
            DataIslandGrid grid = new DataIslandGrid { ID = "g", DataSet = ds };
            grid.Columns.Add(new BoundColumn { DataField = "Name", HeaderText = "Name", Width = Unit.Pixel(50), CssClass = "c" });
            grid.Columns.Add(new BoundColumn { DataField = "City", HeaderText = "City", Sortable = false });
            return grid;
        }

        static string Render(DataIslandGrid grid)
        {
            StringWriter sw = new StringWriter();
            // Renders outside any page request, so nothing that happens only during the page life
            // cycle runs here.
            grid.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        // Runs a page holding the grid through the ASP.NET page life cycle, for a browser whose
        // capabilities say javascript is "true" or "false".
        static Page Run(DataIslandGrid grid, string javascript)
        {
            Page page = new Page();
            page.Controls.Add(grid);
            HttpRequest request = new HttpRequest("Default.aspx", "http://localhost/Default.aspx", "");
            // The only capability set is "javascript", so the two Run calls differ in nothing
            // else.
            request.Browser = new HttpBrowserCapabilities { Capabilities = new Hashtable { { "javascript", javascript } } };
            ((IHttpHandler)page).ProcessRequest(new HttpContext(request, new HttpResponse(new StringWriter())));
            return page;
        }

        static int Count(string html, string text)
        {
            // Splitting gives one more piece than there are non-overlapping matches. For example,
            // "abcxabc" split on "abc" gives 3 pieces, so the count is 2.
            return html.Split(new[] { text }, StringSplitOptions.None).Length - 1;
        }

        // The designer host's part: a site in design mode.
        class DesignSite : ISite
        {
            public IComponent Component { get { return null; } }
            public IContainer Container { get { return null; } }
            /// <summary>
            /// Only DesignMode returns something other than null or a default, and every service
            /// lookup returns null.
            /// </summary>
            public bool DesignMode { get { return true; } }
            public string Name { get; set; }
            public object GetService(Type serviceType) { return null; }
        }

        [Fact]
        public void ShowsDataSetAsXmlIslandAndBoundTable()
        {
            DataSet ds = People();
            ds.Namespace = "urn:people";
            string html = Render(Grid(ds));

            Assert.StartsWith("<xml id=\"xmlg\">", html);
            Assert.Contains("<Name>Ann</Name>", html);
            Assert.Contains("<City>Rome</City>", html);
            // The island leaves out the DataSet namespace, yet the next assertion requires the
            // DataSet to still have it after rendering.
            Assert.DoesNotContain("urn:people", html);
            Assert.Equal("urn:people", ds.Namespace);
            Assert.Contains("<table datasrc=\"#xmlg\" id=\"g\" CellPadding=\"-1\" CellSpacing=\"0\"", html);
            Assert.Contains("<th width=\"50px\">", html);
            Assert.Contains("<td width=\"50px\" class=\"c\"><div dataFld=\"Name\">", html);
            Assert.Contains("<td><div dataFld=\"City\">", html);
            // Bound columns appear in the order they were added to Columns.
            Assert.True(html.IndexOf("dataFld=\"Name\"") < html.IndexOf("dataFld=\"City\""));
        }

        [Fact]
        public void SortsThroughXslIslandAndHeaderLinks()
        {
            DataIslandGrid grid = Grid(People());
            // Markup characters in the header check that header text is HTML-encoded. Because City
            // is not sortable, its header stays a plain th without a sort link.
            grid.Columns[1].HeaderText = "City & <Zip>";
            string html = Render(grid);

            Assert.Contains("<xml id=\"xslg\">", html);
            Assert.Contains("<xsl:for-each order-by=\"?\" select=\"Person\"", html);
            // The XSL template rebuilds each row element from the bound columns' fields, in column
            // order.
            Assert.Contains("<Person><Name><xsl:value-of select=\"Name\"/></Name><City><xsl:value-of select=\"City\"/></City></Person>", html);
            Assert.Contains("<a href=\"javascript:sortColumn(xmlg.XMLDocument, xslg.XMLDocument, ", html);
            Assert.Contains("<th>City &amp; &lt;Zip&gt;</th>", html);
        }

        [Fact]
        public void RegistersSortScriptOnlyForScriptBrowsers()
        {
            Assert.True(Run(Grid(People()), "true").ClientScript.IsClientScriptBlockRegistered("SortDataIslandGrid"));
            Assert.False(Run(Grid(People()), "false").ClientScript.IsClientScriptBlockRegistered("SortDataIslandGrid"));
        }

        [Fact]
        public void PagesThroughPageSizeAndPager()
        {
            DataIslandGrid grid = Grid(People());
            grid.PageSize = 1;
            string html = Render(grid);

            Assert.Contains("dataPageSize=\"1\"", html);
            // The pager sits in one header cell spanning both columns, and each link calls a
            // paging method on the element with id g.
            Assert.Contains("<th colspan=\"2\"><a href=\"javascript:g.firstPage();\">&lt;&lt;</a> <a href=\"javascript:g.previousPage();\">&lt;</a> "
                + "<a href=\"javascript:g.nextPage();\">&gt;</a> <a href=\"javascript:g.lastPage();\">&gt;&gt;</a>", html);
        }

        [Fact]
        public void SortingAndPagingOffWriteNoIslandLinksOrPager()
        {
            DataIslandGrid grid = Grid(People());
            grid.AllowSorting = false;
            grid.AllowPaging = false;
            string html = Render(grid);

            Assert.DoesNotContain("xslg", html);
            Assert.DoesNotContain("sortColumn", html);
            // With sorting off, even the sortable Name column gets plain header text.
            Assert.Contains("<th width=\"50px\">Name</th>", html);
            Assert.DoesNotContain("dataPageSize", html);
            Assert.DoesNotContain("tfoot", html);
        }

        [Fact]
        public void DataMemberNamesTheTableTheXslSelects()
        {
            DataSet ds = People();
            ds.Tables.Add("Town").Columns.Add("Zip");
            DataIslandGrid grid = Grid(ds);

            grid.DataMember = "Town";
            Assert.Contains("select=\"Town\"", Render(grid));
            // An empty DataMember falls back to the DataSet's first table.
            grid.DataMember = "";
            Assert.Contains("select=\"Person\"", Render(grid));
        }

        [Fact]
        public void RendersNothingWithoutDataSet()
        {
            Assert.Equal("", Render(Grid(null)));
            // Running the full page life cycle without a DataSet must not throw.
            Assert.NotNull(Run(Grid(null), "true"));
        }

        [Fact]
        public void DesignTimePreviewShowsPlaceholderRows()
        {
            DataIslandGrid grid = Grid(null);
            grid.Site = new DesignSite();
            grid.PageSize = 3;
            string html = Render(grid);

            Assert.DoesNotContain("<xml", html);
            Assert.Contains("<table datasrc=", html);
            // Each placeholder row holds "abc" once per column: PageSize 3 gives 3 rows × 2
            // columns = 6. With paging off, 4 rows give 8.
            Assert.Equal(3 * 2, Count(html, "abc"));
            grid.AllowPaging = false;
            Assert.Equal(4 * 2, Count(Render(grid), "abc"));
        }
    }
}
