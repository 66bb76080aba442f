// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.Pager): paging links. The current page is the
// "p" value of the query string unless set; First/Previous/Next/Last and the page box lead to the same address with
// another "p". The links are built again whenever the counts or the page change.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class Pager : CompositeControl
    {
        const string PageParameter = "p";

        public RollOverButton FirstLink { get; private set; }
        public RollOverButton PreviousLink { get; private set; }
        public RollOverButton NextLink { get; private set; }
        public RollOverButton LastLink { get; private set; }

        public System.Web.UI.WebControls.TextBox PageTextBox
        {
            get
            {
                EnsureChildControls();
                return _pageTextBox;
            }
        }
        System.Web.UI.WebControls.TextBox _pageTextBox;

        public virtual int RecordCount
        {
            get { return (int?)ViewState["RecordCount"] ?? 0; }
            set { SetState("RecordCount", value); }
        }

        public int PageSize
        {
            get { return (int?)ViewState["PageSize"] ?? 40; }
            set { SetState("PageSize", Math.Max(1, value)); }
        }

        public int PageCount
        {
            get { return (RecordCount + PageSize - 1) / PageSize; }
        }

        // One-based, kept between 1 and PageCount.
        public int CurrentPage
        {
            get
            {
                int page;
                object set = ViewState["CurrentPage"];
                if (set != null) page = (int)set;
                else if (Context == null || !int.TryParse(Context.Request.QueryString[PageParameter], out page)) page = 1;
                return Math.Max(1, Math.Min(page, PageCount));
            }
            set { SetState("CurrentPage", value); }
        }

        // One-based positions of the first and last records of the current page.
        public int FirstRecord
        {
            get { return (CurrentPage - 1) * PageSize + 1; }
        }

        public int LastRecord
        {
            get { return Math.Min(CurrentPage * PageSize, RecordCount); }
        }

        void SetState(string key, object value)
        {
            if (Equals(ViewState[key], value)) return;
            ViewState[key] = value;
            ChildControlsCreated = false;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            int page = CurrentPage, count = PageCount;
            FirstLink = AddLink(1, page > 1);
            PreviousLink = AddLink(page - 1, page > 1);
            _pageTextBox = new System.Web.UI.WebControls.TextBox();
            _pageTextBox.ID = "page";
            _pageTextBox.Columns = 3;
            _pageTextBox.Text = page.ToString();
            _pageTextBox.Attributes["onchange"] = "var n=parseInt(this.value,10);if(n>=1&&n<=" + count + ")window.location.href='" +
                Javascript.QuoteJScriptString(GetPageUrl(null), false) + "'+n;";
            Controls.Add(_pageTextBox);
            Controls.Add(new LiteralControl(" / " + count.ToString("N0") + " "));
            NextLink = AddLink(page + 1, page < count);
            LastLink = AddLink(count, page < count);
        }

        RollOverButton AddLink(int page, bool enabled)
        {
            RollOverButton link = new RollOverButton();
            link.Enabled = enabled;
            if (enabled) link.Attributes["href"] = GetPageUrl(page.ToString());
            Controls.Add(link);
            return link;
        }

        // The address of this request with "p" set to the page, or put last with an empty value when page is null.
        string GetPageUrl(string page)
        {
            HttpRequest request = Context.Request;
            var query = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
            query.Remove(PageParameter);
            string rest = query.ToString();
            return request.Path + "?" + (rest.Length > 0 ? rest + "&" : string.Empty) + PageParameter + "=" + page;
        }
    }
}
