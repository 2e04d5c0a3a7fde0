/*
 * Derived pages implement PageLoad, which runs on every load after the base Page's own OnLoad.
 */
using System;
using System.Web.UI;

public abstract class BasePage : Page
{
    #region Trang
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        PageLoad(this, e);
    }
    protected abstract void PageLoad(object sender, EventArgs e);
    #endregion
}
