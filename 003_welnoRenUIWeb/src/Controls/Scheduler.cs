using System;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;

using ActivePlus.Web;
using welnoRen.Resources;
using ActivePlus.Web.Controls;
using System.Web.UI;
using welnoRen.UI.Web.Controls.Resources;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// Class used to edit a schedule pattern.
    /// </summary>
    /// <example>
    /// Render the scheduler.
    /// <code>
    /// <welnoRen:Scheduler id="s" Schedule="<%# ((RenderingScheduleMatch) Container.DataItem).Pattern %>" runat="server" />
    /// </code>
    /// Using Schedule property on Page_Load handler.
    /// <code>
    /// protected void Page_Load(object sender, EventArgs e)
    /// {
    ///     s.Schedule = ((RenderingScheduleMatch) Container.DataItem).Pattern;
    /// }
    /// </code>
    /// </example>
    /// <example>
    /// In order to use the javascript links in your site, you can use the extension class
    /// <c>ActivePlus.Web.UI.HtmlControls.HtmlControl</c> (ActivePlus.dll) this way.
    /// <code>
    /// <a id="normalLink" onclick="javascript:setSelectionMode(this, 0)" runat="server">Normal</a>
    /// </code>
    /// Using the client control as a property.
    /// <code>
    /// protected void Page_Load(object sender, EventArgs e)
    /// {
    ///     normalLink.OnClick = "javascript:setSelectionMode(this, 0)";
    /// }
    /// </code>
    /// </example>
    public sealed class Scheduler : HtmlDiv
    {
        private const string StartupKey = "welnoRen.UI.Web.Controls.Scheduler";
        private string _arrayScript;
        private BitArray _schedule;
        private SaveBar _saveBar;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public Scheduler()
        {
            Init += new EventHandler(Scheduler_Init);
        }

        //--

        private void Scheduler_Init(object sender, EventArgs e)
        {
            PreRender += new EventHandler(Scheduler_PreRender);
        }
        private void Scheduler_PreRender(object sender, EventArgs e)
        {
            // The startup script, array declaration and hidden field are registered under one key
            // per page, so only the first Scheduler on a page gets its own IDs and data.
            if (!Page.ClientScript.IsStartupScriptRegistered(typeof(Scheduler), StartupKey))
            {
                string script = ActivePlus.Web.Javascript.EmbedInPage(welnoRen.UI.Web.Controls.Resources.Controls.SchedulerFmtFile);
                // _arrayScript is filled by SetDataArray during CreateChildControls, which must
                // run before PreRender.
                Page.ClientScript.RegisterArrayDeclaration(ArrayID, _arrayScript);
                Page.ClientScript.RegisterStartupScript(typeof(Scheduler), StartupKey, String.Format(script, TableID, ArrayID, InputHiddenID));
                Page.ClientScript.RegisterHiddenField(InputHiddenID, String.Empty);
            }
        }

        //--

        /// <summary>
        /// Gets or sets the reference <see cref="welnoRen.UI.Web.Controls.SaveBar"/> object for this instance.
        /// </summary>
        /// <value>
        /// The reference <see cref="welnoRen.UI.Web.Controls.SaveBar"/> object for this instance.
        /// The default value is null.
        /// </value>
        public SaveBar SaveBar
        {
            get { return _saveBar; }
            set { _saveBar = value; }
        }

        /// <summary>
        /// Gets or sets the schedule pattern.
        /// </summary>
        /// <value>
        /// The schedule pattern.
        /// The default value is a <c>BitArray</c> object composed by all false elements.
        /// </value>
        public BitArray Schedule
        {
            get
            {
                if (_schedule == null)
                {
                    // One bit per half hour for a week: 24 hours x 2 slots x 7 days = 336 bits,
                    // all false until loaded.
                    _schedule = new BitArray(24 * 7 * 2);
                    // On postback the pattern is rebuilt from the comma-separated "0"/"1" list
                    // that the client script writes into the hidden field.
                    if (Page.IsPostBack)
                    {
                        string values = Page.Request.Form[InputHiddenID];
                        int i = 0;
                        // Commas are skipped and every other character fills the next bit, so
                        // "1,0,1" gives bits 0..2 = true, false, true. More than 336 non-comma
                        // characters would run past the end of the array.
                        foreach (char c in values)
                        {
                            if (c != ',')
                                _schedule[i++] = (c == '1');
                        }
                    }
                }
                return _schedule;
            }
            set { _schedule = value; }
        }

        /// <summary>
        /// The table client HTML ID.
        /// </summary>
        public string TableID
        {
            get { return "tbl_" + ClientID; }
        }

        /// <summary>
        /// The array client ID.
        /// </summary>
        public string ArrayID
        {
            get { return "arr_" + ClientID; }
        }

        /// <summary>
        /// The hidden input element client ID.
        /// </summary>
        public string InputHiddenID
        {
            get { return "ih_" + ClientID; }
        }

        //--

        /// <summary>
        /// Notifies server controls that use composition-based implementation to create any child controls
        /// they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            BuildDiv();
        }

        //--

        private void BuildDiv()
        {
            HtmlEncoder label = new HtmlEncoder("IncCondSchedSelModLbl");
            label.Wrap = false;
            Controls.Add(label);

            Controls.Add(new HtmlWhitespace(WhitespaceType.NonBreaking));

            DropDownList list = new DropDownList();
            list.Items.Add(new ListItem(Resource.GetString("OptIncCondSchedSelect"), "0"));
            list.Items.Add(new ListItem(Resource.GetString("OptIncCondSchedUnSelect"), "1"));
            ActivePlus.Web.Javascript.AppendToAttribute(list, "onchange", "setSelectionMode(this);");
            Controls.Add(list);

            Controls.Add(new HtmlWhitespace(WhitespaceType.NewLine));

            Table tooltip = new Table();
            tooltip.CellSpacing = 0;
            tooltip.Attributes["id"] = TableID;

            TableRow hours = new TableRow();
            // Thirteen labels, 0 to 24 in steps of 2, each spanning 4 half-hour columns, i.e. 2
            // hours.
            for (int i = 0; i <= 24; i += 2)
            {
                TableHeaderCell hour = new TableHeaderCell();
                hour.CssClass = "Hour";
                hour.ColumnSpan = 4;
                hour.Text = i.ToString();
                hours.Cells.Add(hour);
            }
            tooltip.Rows.Add(hours);

            TableRow separators = new TableRow();
            // Twenty-five separator cells of 2 columns each; the first has no class and the last
            // gets "SepHourLast".
            for (int i = 0; i <= 24; i++)
            {
                TableCell tdSep = new TableHeaderCell();
                if (i > 0 && i < 24)
                    tdSep.CssClass = "SepHour";
                else if (i == 24)
                    tdSep.CssClass = "SepHourLast";
                tdSep.ColumnSpan = 2;
                separators.Cells.Add(tdSep);
            }
            tooltip.Rows.Add(separators);

            TableRow row = null;
            // The loop runs one step past 336 so that index 336 closes and adds Sunday's row; that
            // pass creates a new row which is never added to the table.
            for (int i = 0; (i < 24 * 7 * 2 + 1); i++)
            {
                // Every 48 half-hours starts a new day row; the row being closed gets a trailing
                // "Invis" cell first.
                if (i % 48 == 0)
                {
                    if (i != 0)
                    {
                        TableCell tdSep = new TableHeaderCell();
                        tdSep.CssClass = "Invis";
                        if (row != null)
                        {
                            row.Cells.Add(tdSep);
                            tooltip.Rows.Add(row);
                        }
                    }
                    row = new TableRow();
                    TableCell tdName = new TableHeaderCell();
                    tdName.ColumnSpan = 2;
                    tdName.CssClass = "Day";
                    // Day number 0 is Monday, so cell IDs 0..47 are Monday and 288..335 are
                    // Sunday.
                    int dn = i / 48;
                    tdName.Text = GetDayText(dn);
                    row.Cells.Add(tdName);
                }
                TableCell td = new TableCell();
                {
                    // The cell ID is the index into the schedule bit array, which the client
                    // script relies on.
                    td.ID = i.ToString();
                    ActivePlus.Web.Javascript.AppendToAttribute(td, "onmousedown", "setInitCell(this)");
                    ActivePlus.Web.Javascript.AppendToAttribute(td, "onmousemove", "setEndCell(this, false)");
                    ActivePlus.Web.Javascript.AppendToAttribute(td, "onmouseup", "setEndCell(this, true)");
                    if (SaveBar != null)
                    {
                        SaveBar.RegisterControl(td);
                    }
                    if (row != null)
                    {
                        row.Cells.Add(td);
                    }
                }
            }

            Controls.Add(tooltip);

            SetDataArray();
        }
        private void SetDataArray()
        {
            // The comma-joined output holds 336 digits and 335 commas; the capacity given is only
            // the starting size.
            StringBuilder sb = new StringBuilder(Schedule.Length);
            foreach (bool b in Schedule)
            {
                if (sb.Length > 0)
                    sb.Append(',');
                sb.Append(b ? '1' : '0');
            }
            _arrayScript = sb.ToString();
        }
        /// <summary>
        /// Maps row 0..6 to Monday..Sunday in the current culture's abbreviated names; any other
        /// number gives an empty string.
        /// </summary>
        private static string GetDayText(int dayNumber)
        {
            DayOfWeek day;
            switch (dayNumber)
            {
                case 0:
                    day = DayOfWeek.Monday;
                    break;
                case 1:
                    day = DayOfWeek.Tuesday;
                    break;
                case 2:
                    day = DayOfWeek.Wednesday;
                    break;
                case 3:
                    day = DayOfWeek.Thursday;
                    break;
                case 4:
                    day = DayOfWeek.Friday;
                    break;
                case 5:
                    day = DayOfWeek.Saturday;
                    break;
                case 6:
                    day = DayOfWeek.Sunday;
                    break;
                default:
                    return String.Empty;
            }
            return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day);
        }
    }
}
