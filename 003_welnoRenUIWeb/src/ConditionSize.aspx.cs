/*
 * Edits a size condition from a relation list, a size text box and a unit list. Units builds the
 * unit choices once per page instance, with ByteType names as the item values. On save the
 * relation and the unit are parsed back from the selected values, ignoring case, and the size text
 * becomes an Int64.
 */
using System;
using System.Text;
using ActivePlus.Web;
using ActivePlus.Web.UI;
using welnoRen.Resources;
using Emt = welnoRen.Model;
using ActivePlus.Text;
using welnoRen.UI.Web.Controls;
using welnoRen.Model;

namespace welnoRen.UI.Web
{
    /// <summary>
    /// Page to change the size condition.
    /// </summary>
    public class conditionsize : ConditionBase
    {
        #region Protected Members
        protected System.Web.UI.WebControls.ListBox _lstRelation;
        protected System.Web.UI.WebControls.TextBox _txtSize;
        protected System.Web.UI.WebControls.ListBox _lstUnit;
        #endregion Protected Members
        #region Private Members
        /// <summary>
        /// Null until Units is first read; after that it holds the cached collection for the rest
        /// of the request.
        /// </summary>
        protected System.Web.UI.WebControls.ListItemCollection _oUnits = null;
        #endregion Private Members
        #region Protected Members
        /// <summary>
        /// Returns the current size condition.
        /// </summary>
        protected Emt.SizeCondition Condition => (Emt.SizeCondition)this.CurrentCondition;

        /// <summary>
        /// Returns the available units.
        /// </summary>
        protected System.Web.UI.WebControls.ListItemCollection Units
        {
            get
            {
                if (this._oUnits == null)
                {
                    // construct a list of available units
                    this._oUnits = new System.Web.UI.WebControls.ListItemCollection();
                    // Item values are the enum names, such as Byte, KiloByte and MegaByte, which
                    // SaveConditionButton_Click turns back into a ByteType.
                    this._oUnits.Add(new System.Web.UI.WebControls.ListItem(Resource.GetString("IncCondSizeBytes"), ByteType.Byte.ToString()));
                    this._oUnits.Add(new System.Web.UI.WebControls.ListItem(Resource.GetString("IncCondSizeKiloBytes"), ByteType.KiloByte.ToString()));
                    this._oUnits.Add(new System.Web.UI.WebControls.ListItem(Resource.GetString("IncCondSizeMegaBytes"), ByteType.MegaByte.ToString()));
                }
                return this._oUnits;
            }
        }
       #endregion Protected Members
        #region EventHandlers
        #region Page_Init
        protected void Page_Init(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new System.EventHandler(this.SaveConditionButton_Click);
        }
        #endregion Page_Init
        #region SaveConditionButton_Click
        private void SaveConditionButton_Click(object sender, EventArgs e)
        {
            // An empty selection matches no RelationType name, so Enum.Parse throws an
            // ArgumentException here.
            RelationType relation = (RelationType)Enum.Parse(typeof(RelationType), this._lstRelation.SelectedValue, true);
            this.Condition.Relation = new Relation(relation);
            try
            {
                // Text that is not a whole number, including an empty box, raises FormatException
                // and stores 0: '1.5' becomes 0 while '1500' stays 1500. An OverflowException for
                // a value beyond Int64 is not caught here.
                this.Condition.Size = Int64.Parse(this._txtSize.Text);
            }
            catch (System.FormatException)
            {
                this.Condition.Size = 0;
            }
            this.Condition.Type = (ByteType)Enum.Parse(typeof(ByteType), this._lstUnit.SelectedValue, true);
        }
        #endregion SaveConditionButton_Click
        #region Page_PreRender
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this._sb.RegisterControl(_lstRelation);
            this._sb.RegisterControl(_txtSize); 
            this._sb.RegisterControl(_lstUnit);
            // Focus goes to the relation list, the first input of the form.
            this._lstRelation.Focus();
        }
        #endregion Page_PreRender
        #endregion EventHandlers
    }
}
