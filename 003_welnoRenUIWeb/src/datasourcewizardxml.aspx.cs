/*
 * Wizard step that points a data source at an XML document by URL. On Next it checks that the URL
 * is absolute and well formed, then builds a welnoRenConnector connection string with the XML
 * import engine and optional credentials. It stores the resulting database info on the wizard
 * container and moves to the data page. Previous tries the same save but ignores any error and
 * always returns to the provider list. The Get helpers read values back from the container's
 * current connection string through a builder parsed once per request.
 */
using System;
using System.Data.Common;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
    public class datasourcewizardxml : DataSourceWizardBase
    {
        #region Controls

        protected TextBox _txtUrl;
        protected TextBox _txtName;
        protected TextBox _txtPassword;
        protected PreviousButton _btPrevious;
        protected NextButton _btNext;
        protected CancelButton _btCancel;

        #endregion

        #region Constants

        protected const string XmlConFmt =
        "Provider=welnoRenConnector; Data Source={0}; Extended Properties=\"Import Engine=XML;\"";

        protected const string XmlConUserFmt =
        "Provider=welnoRenConnector; Data Source={0}; User ID={1}; Password={2}; " +
        "Extended Properties=\"Import Engine=XML;\"";

        #endregion

        #region Protected members

        /// <summary>
        /// Cached parse of the container's connection string, created on first use by ConBuilder.
        /// </summary>
        protected DbConnectionStringBuilder _oConBuilder;

        #endregion

        #region Events handlers

        protected void _btPrevious_Click(object sender, EventArgs e)
    {
    try
    {
    // Errors are swallowed, so going back never depends on valid input; the finally always
    // navigates.
    SetSessionVariables();
    }
    catch (Exception)
    {
    }
    finally
    {
    CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
    MovePrevious();
    }
    }

    protected void _btNext_Click(object sender, EventArgs e)
    {
    try
    {
    // Go to next page
    CurrentContainer.NextPage = GetDataSourceWizardDataUrl();

    // Try to open connection and store information in the session
    SetSessionVariables();

    // Move to next page
    MoveNext();
    }
    catch (System.Threading.ThreadAbortException) {}
    catch (Exception ex)
    {
    RedirectError(ex);
    }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
    _txtUrl.Focus();
    }

    #endregion

    #region Protected methods

    protected string GetXmlUrl()
    {
    // The builder matches keys without regard to case, so the lowercase lookup finds the "Data
    // Source" key written by SetSessionVariables.
    if (ConBuilder.ContainsKey("data source"))
    {
    return ConBuilder["data source"] as String;
    }

    return null;
    }

    protected String GetUser()
    {
    if (ConBuilder.ContainsKey("user id"))
    {
    return (String) ConBuilder["user id"];
    }

    return null;
    }

    protected String GetPassword()
    {
    if (ConBuilder.ContainsKey("password"))
    {
    return (String) ConBuilder["password"];
    }

    return null;
    }

    #endregion

    #region Public methods

    public void SetSessionVariables()
    {
    // Relative input such as data.xml is rejected before any connection string is built.
    if (!Uri.IsWellFormedUriString(_txtUrl.Text, UriKind.Absolute))
    {
    throw new ApplicationException(
    String.Format(Resource.GetString("ErrInvalidUrlFmt"), _txtUrl.Text));
    }

    DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
    oBuilder["Provider"] = "welnoRenConnector";
    oBuilder["Data Source"] = _txtUrl.Text;
    // Credentials are added only along with a user name; a password typed without one is left out.
    if (!String.IsNullOrEmpty(_txtName.Text))
    {
    oBuilder["User ID"] = _txtName.Text;
    oBuilder["Password"] = _txtPassword.Text;
    }
    oBuilder["Extended Properties"] = "Import Engine=XML;";

    CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(
    oBuilder.ConnectionString, CurrentContainer.Password, false);
    }

    #endregion

    #region Private properties

    private DbConnectionStringBuilder ConBuilder
    {
    get
    {
    if (_oConBuilder == null)
    {
    _oConBuilder = new DbConnectionStringBuilder();
    _oConBuilder.ConnectionString = CurrentContainer.ConnectionString;
    }

    return _oConBuilder;
    }
    }

    #endregion
    }
}
