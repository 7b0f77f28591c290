<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ManageEmployee.aspx.cs" Inherits="jQueryPopUp.ManageEmployee" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Manage Employee</title>
    <link rel="stylesheet" href="node_modules/jquery-ui/dist/themes/base/jquery-ui.min.css" />
    <script src="node_modules/jquery/dist/jquery.min.js"></script>
    <script src="node_modules/jquery-ui/dist/jquery-ui.min.js"></script>
    <script>
        // Calls a page method of ManageEmployee; its answer is in r.d, and a failed call shows its message.
        function call(method, args, done) {
            $.ajax({
                type: "POST", url: "ManageEmployee.aspx/" + method, contentType: "application/json; charset=utf-8",
                data: JSON.stringify(args), dataType: "json",
                success: function (r) { if (done) done(r.d); },
                error: function (x) { alert(x.responseJSON ? x.responseJSON.Message : x.statusText); }
            });
        }
        function bindEmployees() {
            call("BindEmployees", {}, function (employees) {
                $("#gvData tr").slice(1).remove();
                $.each(employees, function (i, e) {
                    var row = $("<tr />");
                    $.each([e.ID, e.Name, e.Email, e.Country, e.ProjectID, e.ManagerName], function (j, value) {
                        row.append($("<td />").text(value));
                    });
                    $("#gvData tbody").append(row);
                });
            });
        }
        function bindManager() {
            var chosen = $("#ddlManager").val();
            call("BindManager", {}, function (managers) {
                var ddl = $("#ddlManager").empty();
                $.each(managers, function (i, m) { ddl.append($("<option />").val(m.ManagerName).text(m.ManagerName)); });
                if (chosen) ddl.val(chosen);
                bindManagerProject();
            });
        }
        function bindManagerProject() {
            call("BindManagerProject", { ManagerID: $("#ddlManager").val() }, function (projects) {
                var ddl = $("#ddlProject").empty();
                $.each(projects, function (i, p) { ddl.append($("<option />").val(p.ProjectID).text(p.ProjectName)); });
            });
        }
        $(function () {
            bindEmployees();
            bindManager();
            $("#ddlManager").change(bindManagerProject);
            $("#dialog").dialog({
                autoOpen: false, modal: true,
                buttons: {
                    Save: function () {
                        call("AddProjectWithManager", { Manager: $("#txtManager").val(), Project: $("#txtProject").val() }, function () {
                            $("#dialog").dialog("close");
                            bindManager();
                        });
                    }
                }
            });
            $("#btnAddProject").click(function () {
                $("#dialog").dialog("open");
                return false;
            });
            $("#btnAddEmployee").click(function () {
                call("AddNewEmployee", {
                    Name: $("#txtName").val(), Email: $("#txtEmail").val(), Country: $("#ddlCountry").val(),
                    Project: $("#ddlProject").val(), Manager: $("#ddlManager").val()
                }, bindEmployees);
                return false;
            });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:Label ID="lblName" runat="server" Text="Name" AssociatedControlID="txtName"></asp:Label>
            <asp:TextBox ID="txtName" runat="server"></asp:TextBox><br />
            <asp:Label ID="Label1" runat="server" Text="Email" AssociatedControlID="txtEmail"></asp:Label>
            <asp:TextBox ID="txtEmail" runat="server"></asp:TextBox><br />
            <asp:Label ID="Label2" runat="server" Text="Country" AssociatedControlID="ddlCountry"></asp:Label>
            <asp:DropDownList ID="ddlCountry" runat="server">
                <asp:ListItem>India</asp:ListItem>
                <asp:ListItem>USA</asp:ListItem>
                <asp:ListItem>UK</asp:ListItem>
                <asp:ListItem>Germany</asp:ListItem>
            </asp:DropDownList><br />
            <asp:Label ID="Label3" runat="server" Text="Manager" AssociatedControlID="ddlManager"></asp:Label>
            <asp:DropDownList ID="ddlManager" runat="server"></asp:DropDownList><br />
            <asp:Label ID="Label4" runat="server" Text="Project" AssociatedControlID="ddlProject"></asp:Label>
            <asp:DropDownList ID="ddlProject" runat="server"></asp:DropDownList><br />
            <input type="submit" id="btnAddProject" runat="server" value="Add Project" />
            <input type="submit" id="btnAddEmployee" runat="server" value="Add Employee" />
        </div>
        <asp:GridView ID="gvData" runat="server"></asp:GridView>
        <div id="dialog" title="Add Project" style="display: none">
            <asp:Label ID="lblManagerName" runat="server" Text="Manager Name"></asp:Label>
            <input type="text" id="txtManager" /><br />
            <label for="txtProject">Project Name</label>
            <input type="text" id="txtProject" />
        </div>
    </form>
</body>
</html>
