namespace jQueryPopUp
{
    public partial class ManageEmployee
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.DropDownList ddlManager;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.DropDownList ddlProject;

        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnAddProject;

        protected global::System.Web.UI.HtmlControls.HtmlInputSubmit btnAddEmployee;

        protected global::System.Web.UI.WebControls.GridView gvData;

        protected global::System.Web.UI.WebControls.Label lblManagerName;
    }
}
