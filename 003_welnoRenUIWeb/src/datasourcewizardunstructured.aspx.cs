/*
 * Wizard step that imports receivers from free text. The data comes either from an uploaded file,
 * read whole in the FileReceived handler, or from the text box, and every token that looks like an
 * e-mail address is pulled out of it byte by byte. On Next the entries are saved to the wizard
 * container and the addresses are written into a new empty Access database in the mailing's
 * project directory. The container is then pointed at that database, its query and its email and
 * name columns. Previous saves the entries, drops the temporary database and returns to the
 * provider list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Web.UI.WebControls;

using ActivePlus.Web;
using ActivePlus.Threading;

using welnoRen.Resources;

using welnoRen.Model;
using welnoRen.Model.Data;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
    public class datasourcewizardunstructured : DataSourceWizardBase
    {
        /// <summary>
        /// Fallback digit limit when the digits box is empty or not a number.
        /// </summary>
        protected const int DefaultExcludeDigits = 5;

        #region Controls

        protected RadioButton _rbFile;
        protected ActivePlus.Web.Controls.FileUpload _fuData;
        protected RadioButton _rbText;
        protected TextBox _txtData;
        protected TextBox _txtDigits;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkParseNames;
        protected ActivePlus.Web.Controls.ImageCheckBox _chkLastUpper;
        protected PreviousButton _btPrevious;
        protected NextButton _btNext;
        protected CancelButton _btCancel;

        #endregion

        #region Private members

        /// <summary>
        /// Raw bytes to scan, filled by the upload handler or, in text mode, from the text box just
        /// before extraction.
        /// </summary>
        private byte[] _abData;

        #endregion

        #region Protected methods

        protected override void OnInit(EventArgs e)
    {
    base.OnInit(e);

    _fuData.FileReceived += new EventHandler(_fuData_FileReceived);
    _btPrevious.Click += new EventHandler(_btPrevious_Click);
    _btNext.Click += new EventHandler(_btNext_Click);
    }

    protected override void OnPreRender(EventArgs e)
    {
    base.OnPreRender(e);

    _chkParseNames.Attributes.Add("onclick", "javascript:disableLastNameUpper(this);");
    _rbFile.Focus();
    }

    #endregion

    #region Events handlers

    private void _btPrevious_Click(object sender, EventArgs e)
    {
    SaveSettings();
    // Clears the comment and the temporary database that an earlier Next may have stored before
    // going back.
    CurrentContainer.ExtraComment = null;
    CurrentContainer.PreviousPage = GetDataSourceWizardProvidersUrl();
    CurrentContainer.RemoveTempDatabase();
    MovePrevious();
    }

    private void _btNext_Click(object sender, EventArgs e)
    {
    try
    {
    // Entries are saved first so they persist even when the import below throws.
    SaveSettings();
    SetSessionVariables();

    CurrentContainer.PreviousPage = GetDataSourceWizardUnstructuredUrl();

    // Only the ImportData entry goes on to the receivers import page; other entries jump to the
    // wizard's last step.
    if (CurrentContainer.EntryPoint == DataSourceWizardEntry.ImportData)
    {
    CurrentContainer.NextPage = GetDataSourceWizardImportReceiversUrl();
    MoveNext();
    }
    else
    {
    MoveLast();
    }
    }
    catch (System.Threading.ThreadAbortException) {}
    catch (Exception ex)
    {
    RedirectError(ex);
    }
    }

    private void _fuData_FileReceived(object sender, EventArgs e)
    {
    Stream stream = _fuData.PostedFile.InputStream;
    if (stream != null)
    {
    try
    {
    // The whole upload is buffered in memory, in an array sized from the stream length.
    _abData = new byte[stream.Length];
    stream.Read(_abData, 0, _abData.Length);
    }
    finally
    {
    stream.Close();
    }
    }
    }

    #endregion

    #region Public properties

    public int ExcludeDigits
    {
    get
    {
    try
    {
    string sDigit = _txtDigits.Text;
    if (sDigit != null)
    {
    // Negative values clamp to 0, which turns the digit check off; text that doesn't parse or
    // overflows Int32, an empty box included, falls back to 5.
    return Math.Max(0, Int32.Parse(sDigit));
    }
    }
    catch (FormatException) {}
    catch (OverflowException) {}

    return DefaultExcludeDigits;
    }
    }

    #endregion

    #region Private methods

    private void SetSessionVariables()
    {
    // Text mode replaces any uploaded bytes; characters outside ASCII become '?'.
    if (_rbText.Checked)
    {
    _abData = Encoding.ASCII.GetBytes(_txtData.Text);
    }

    // Any database left from an earlier attempt is discarded first.
    CurrentContainer.RemoveTempDatabase();
    CurrentContainer.ExtraComment = null;

    try
    {
    SortedList oHash;
    // Empty input fails with a message that matches the chosen source.
    if (_abData != null && _abData.Length > 0)
    {
    oHash = ExtractEmailAddresses(_abData, ExcludeDigits);
    }
    else if (_rbFile.Checked)
    {
    throw new ApplicationException(Resource.GetString("ErrNoFileToImport"));
    }
    else
    {
    throw new ApplicationException(Resource.GetString("ErrNoDataToImport"));
    }

    string sConString, sTableName;
    // Creates the empty Access database that receives the addresses; its connection string and
    // table name come back through the out parameters.
    string sDBName = Mailing.CreateEmptyAccessDB(ListType.MsAccess2007, out sConString, out sTableName).Name;
    CurrentContainer.TempAccessDB = Path.Combine(Mailing.ProjectDirectory, sDBName);

    string sEmailName = Resource.GetString("EmailField");
    string sFirstName = Resource.GetString("FirstNameField");
    string sLastName = Resource.GetString("LastNameField");

    if (oHash != null)
    {
    int iCount;
    using (DatabaseFactory factory = new DatabaseFactory(Mailing, sConString, sTableName))
    {
    // The count returned by FillRecordset feeds the result comment shown on the next step.
    iCount = factory.FillRecordset(
    oHash, sEmailName, sFirstName, sLastName, _chkParseNames.Checked, _chkLastUpper.Checked);
    }

    CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo(sConString, CurrentContainer.Password, true);
    CurrentContainer.Query = Mailing.DatabaseManager.GetQueryInfo(sConString, sTableName);
    CurrentContainer.EmailColumn = new Column(sEmailName);
    CurrentContainer.FirstNameColumn = new Column(sFirstName);
    CurrentContainer.LastNameColumn = new Column(sLastName);
    CurrentContainer.ExtraComment = Resource.Format("DatasourceWzdImportResultFmt", iCount);
    }
    }
    catch
    {
    // On any failure the half-built database is dropped before the error reaches _btNext_Click.
    CurrentContainer.RemoveTempDatabase();
    throw;
    }
    }

    private void SaveSettings()
    {
    CurrentContainer.ImportType = _rbFile.Checked ? ImportType.File : ImportType.Text;
    CurrentContainer.ImportText = _txtData.Text;
    CurrentContainer.ImportExcludeDigits = ExcludeDigits;
    CurrentContainer.ImportParseNames = _chkParseNames.Checked;
    CurrentContainer.ImportLastNameUpper = _chkLastUpper.Checked;
    }

    #endregion

    /// <summary>
    /// ASCII letters and digits only; the 0 byte that ends the scan is not one.
    /// </summary>
    private static Boolean IsAlnum(byte b)
    {
    return (b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9');
    }

    private static String GetString(byte[] data, Int32 index, Int32 count)
    {
    try
    {
    // A decoding failure gives an empty string instead of an exception.
    return Encoding.ASCII.GetString(data, index, count);
    }
    catch
    {
    return String.Empty;
    }
    }

    private static Boolean IsValidEmail(String sEmail, Int32 excludeDigits)
    {
    // With a limit of 5, an address holding 5 digits anywhere is rejected and one holding 4
    // passes; a limit of 0 skips the check.
    if (excludeDigits > 0)
    {
    Int32 digits = 0;
    foreach (Char c in sEmail)
    {
        if (c >= '0' && c <= '9')
        {
        if (++digits >= excludeDigits)
        {
        return false;
        }
        }
    }
    }

    // More than 30 characters before the @ also rejects the address.
    if (sEmail.IndexOf('@') > 30)
    {
    return false;
    }

    return true;
    }

    private static SortedList ExtractEmailAddresses(byte[] data, Int32 excludeDigits)
    {
    const Byte AT = 64, DOT = 46, UNDERSCORE = 95, DASH = 45;

    Boolean bValid = false;
    Int32 at = 0;
    Int32 dot = 0;
    Int32 start = 0;
    Int32 end = data.Length;

    SortedList oHash = new SortedList(StringComparer.InvariantCultureIgnoreCase);

    // Runs one step past the data; that step reads byte 0, so a token at the very end is still
    // flushed.
    for (Int32 index = 0; index <= end; index++)
    {
    Byte b = 0;
    if (index < end)
    {
    b = data[index];
    }

    if (IsAlnum(b) || b == UNDERSCORE || b == DASH)
    {
    // A token starts only at a letter, digit, underscore or dash, and the @ and dot counters reset
    // there.
    if (!bValid)
    {
    start = index;
    at = dot = 0;
    }

    bValid = true;
    }
    else if (b == AT)
    {
    at++;
    if (at > 1)
    {
    // A second @ invalidates the token, and the next word character starts a fresh token after it.
    bValid = false;
    }
    }
    else if (b == DOT)
    {
    dot++;
    }
    else
    {
    if (bValid && dot > 0 && at == 1)
    {
    Int32 length = index - start;
    // Tokens of 64 bytes or more are dropped; leading and trailing dots, such as a sentence's
    // closing full stop, are trimmed.
    if (length < 64)
    {
    String sEmail = GetString(data, start, length).Trim('.');

    if (IsValidEmail(sEmail, excludeDigits) && !oHash.ContainsKey(sEmail))
    {
    oHash.Add(sEmail, sEmail);
    }
    }
    }

    bValid = false;
    }
    }

    return oHash;
    }
    }
}
