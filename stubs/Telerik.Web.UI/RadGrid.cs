// Stand-in for Telerik's RadGrid (Telerik.Web.UI), on System.Web's GridView: the grid asks
// its NeedDataSource handler for its data when the page is first shown and binds it.
using System;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    public delegate void GridNeedDataSourceEventHandler(object source, GridNeedDataSourceEventArgs e);

    public class RadGrid : GridView
    {
        public event GridNeedDataSourceEventHandler NeedDataSource;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack && NeedDataSource != null)
            {
                NeedDataSource(this, new GridNeedDataSourceEventArgs());
                DataBind();
            }
        }
    }
}
