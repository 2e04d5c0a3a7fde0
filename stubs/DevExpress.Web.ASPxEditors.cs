// Stand-in for DevExpress ASPxEditors (served by no registry here) over ASP.NET's lists.
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxComboBox : DropDownList
    {
        public string ValueField { get { return DataValueField; } set { DataValueField = value; } }
        public string TextField { get { return DataTextField; } set { DataTextField = value; } }
        /// <summary>
        /// Gives SelectedValue text, empty when unselected; DevExpress returns null there.
        /// </summary>
        public object Value { get { return SelectedValue; } }
    }

    public class ASPxListBox : ListBox
    {
        public string ValueField { get { return DataValueField; } set { DataValueField = value; } }
        public string TextField { get { return DataTextField; } set { DataTextField = value; } }
    }
}
