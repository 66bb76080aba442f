/*
 * Error page whose back button runs the browser's history back and takes the focus before
 * rendering.
 */
using System;

using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class defaulterror : ErrorPage
    {
        #region Controls

        protected PreviousButton _btBack;

        #endregion

        #region Events handlers

        protected void Page_PreRender(Object sender, EventArgs e)
    {
    _btBack.Attributes.Add("href", "javascript:history.back();");

    _btBack.Focus();
    }

    #endregion
    }
}
