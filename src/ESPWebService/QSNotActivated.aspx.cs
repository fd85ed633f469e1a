/*
 * Page that needs no logon; loading it only reads the BRADETOServer property and logs any
 * exception raised.
 */
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using System;
using Telerik.Web.UI;

public partial class QSNotActivated : BRADETOPage
{
    #region Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            BRADETOServer oBRADETOServer = BRADETOServer;
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected override bool RequiresLogon()
    {
        return false;
    }
    #endregion
}
