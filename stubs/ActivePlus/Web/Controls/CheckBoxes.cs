// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls): check boxes, radio buttons and a calendar,
// rendered as the plain ones of System.Web.
namespace ActivePlus.Web.Controls
{
    public class ImageCheckBox : System.Web.UI.WebControls.CheckBox
    {
    }

    public class RadioButton : System.Web.UI.WebControls.RadioButton
    {
    }

    public class ImageRadioButton : RadioButton
    {
    }

    public class Calendar : System.Web.UI.WebControls.Calendar
    {
    }
}
