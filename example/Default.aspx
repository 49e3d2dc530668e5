<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="rit" Namespace="ReflectionIT.Web.UI.WebControls" Assembly="ReflectionIT.Web.UI.WebControls" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        DataSet ds = new DataSet();
        ds.ReadXml(Server.MapPath("people.xml"));
        grid.DataSet = ds;
    }
</script>
<html>
<body>
<form runat="server">
    <rit:DataIslandGrid id="grid" runat="server" PageSize="3">
        <rit:BoundColumn DataField="Name" HeaderText="Name" Width="120px" CssClass="name"/>
        <rit:BoundColumn DataField="City" HeaderText="City"/>
        <rit:BoundColumn DataField="Age" HeaderText="Age" Sortable="false"/>
    </rit:DataIslandGrid>
</form>
</body>
</html>
