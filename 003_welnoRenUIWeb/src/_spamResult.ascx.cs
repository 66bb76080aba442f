/*
 * Renders a spam analysis report. The result is kept in view state, and DetailedScores turns its
 * rule scores into a list ordered by weight for the rptScores repeater. GetStyle and ScoreFooter
 * format each row and the total for the markup.
 */
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model.SpamChecker;
using welnoRen.Resources;

namespace welnoRen.UI.Web {
    public partial class _spamresult : System.Web.UI.UserControl {
        protected void rpt_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            var type = e.Item.ItemType;
            if (type == ListItemType.Item || type == ListItemType.AlternatingItem) {
                _sClass = type == ListItemType.Item ? "rptaltitem" : "rptitem";
            } 
        }

        /// <summary>
        /// Stored in ViewState, so a result set before DataBind survives postbacks of the hosting
        /// page.
        /// </summary>
        public ReportResult Result {
            get { return ViewState["Result"] as ReportResult; }
            set { ViewState["Result"] = value; }
        }

        protected ICollection DetailedScores {
            get {
                // With no result or no detailed scores, an empty collection is bound.
                if (Result == null || Result.DetailedScores == null || Result.DetailedScores.Length == 0) {
                    return new SortedList(0);
                }
                var htScores = new SortedList(Result.DetailedScores.Length);
                foreach (Score score in Result.DetailedScores) {
                    decimal nWeight = score.Weight;
                    if (nWeight == 0) continue;
                    // SortedList keys must be unique, so a repeated weight is raised by 0.01 until
                    // it is free: two scores of 1.5 become keys 1.5 and 1.51. Zero-weight scores
                    // were already skipped.
                    while (htScores.ContainsKey(nWeight)) {
                        nWeight += .01M;
                    }
                    htScores.Add(nWeight, score);
                }
                int nScores = htScores.Count;
                Score[] aScores = new Score[nScores];
                // Walks the ascending list backwards, so the array runs from the heaviest weight
                // down.
                for (int nScore = nScores - 1, i = 0; nScore >= 0; nScore--) {
                    aScores[i++] = (Score) htScores.GetByIndex(nScore);
                }
                return aScores;
            }
        }

        protected string ScoreFooter {
            get {
                return string.Format(Resource.GetString("SpamScoreFooterFmt"), Result.Score, Result.Threshold);
            }
        }

        protected string _sClass = "rptitem";

        protected string GetStyle(object item) {
            Score score = item as Score;
            if (score != null) {
                decimal d = score.Weight;
                const string FMT = "font-weight: {0};";
                // A weight above 2 renders at 900, above 1 at 800 and above 0.2 at 700. Anything
                // else, negatives included, renders at 500.
                if (d > 2) return string.Format(FMT, "900");
                if (d > 1) return string.Format(FMT, "800");
                if (d > 0.2M) return string.Format(FMT, "700");
                return string.Format(FMT, "500");
            }
            return null;
        }



    }
}
