/*
 * Drives the page over HTTP: each test adds managers, projects and employees through the page
 * methods and reads them back through the bind methods. Call posts the arguments as JSON and
 * returns the "d" property of the response, and Values takes one string field from each row of a
 * returned list. Names get a fresh GUID, so rows left in the same database by earlier tests or
 * runs don't match.
 */
using System.Text;
using System.Text.Json;
using Xunit;

// Runs against the page that ./run.sh test serves, calling its page methods as the page's script does.
public class ManageEmployeeTests
{
    static readonly HttpClient Http = new() { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    static async Task<JsonElement> Call(string method, object args)
    {
        var response = await Http.PostAsync("ManageEmployee.aspx/" + method,
            new StringContent(JsonSerializer.Serialize(args), Encoding.UTF8, "application/json"));
        var text = await response.Content.ReadAsStringAsync();
        // Passing the body as the message shows the server's error text when a call fails.
        Assert.True(response.IsSuccessStatusCode, text);
        return JsonDocument.Parse(text).RootElement.GetProperty("d");
    }

    static string[] Values(JsonElement list, string field) =>
        list.EnumerateArray().Select(e => e.GetProperty(field).GetString()!).ToArray();

    [Fact]
    public async Task PageShowsTheFormAndTheGridsHeaderWithADummyRow()
    {
        var html = await Http.GetStringAsync("ManageEmployee.aspx");
        // Slices from the grid's id to the first closing table tag, so the splits below see only
        // the grid's header and cells.
        var grid = html[html.IndexOf("id=\"gvData\"")..html.IndexOf("</table>")];
        Assert.Equal(new[] { "ID", "Name", "Email", "Country", "ProjectID", "ManagerName" },
            grid.Split("<th scope=\"col\">").Skip(1).Select(h => h[..h.IndexOf('<')]));
        // Six cells of &nbsp; make the dummy row shown while the grid has no data.
        Assert.Equal(Enumerable.Repeat("&nbsp;", 6), grid.Split("<td>").Skip(1).Select(c => c[..c.IndexOf('<')]));
        foreach (var id in new[] { "txtName", "txtEmail", "ddlCountry", "ddlManager", "ddlProject", "btnAddProject", "btnAddEmployee", "lblManagerName" })
            Assert.Contains($"id=\"{id}\"", html);
    }

    [Fact]
    public async Task EmployeeAddedToANewProjectIsListedWithTheProjectsName()
    {
        var manager = "Manager " + Guid.NewGuid();
        var project = "Project " + Guid.NewGuid();
        await Call("AddProjectWithManager", new { Manager = manager, Project = project });
        // Single holds because the manager is new and has just one project; its id comes back as a
        // string and is passed on as Project.
        var projectId = Values(await Call("BindManagerProject", new { ManagerID = manager }), "ProjectID").Single();
        var name = "Employee " + Guid.NewGuid();
        await Call("AddNewEmployee", new { Name = name, Email = "e@example.com", Country = "India", Project = projectId, Manager = manager });

        var employee = (await Call("BindEmployees", new { })).EnumerateArray().Single(e => e.GetProperty("Name").GetString() == name);
        Assert.True(employee.GetProperty("ID").GetInt32() > 0);
        Assert.Equal("e@example.com", employee.GetProperty("Email").GetString());
        Assert.Equal("India", employee.GetProperty("Country").GetString());
        // In the employee list, ProjectID carries the project's name, not its id.
        Assert.Equal(project, employee.GetProperty("ProjectID").GetString());
        Assert.Equal(manager, employee.GetProperty("ManagerName").GetString());
    }

    [Fact]
    public async Task ManagersAreListedOnceAndGiveOnlyTheirOwnProjects()
    {
        var manager = "Manager " + Guid.NewGuid();
        await Call("AddProjectWithManager", new { Manager = manager, Project = "First" });
        await Call("AddProjectWithManager", new { Manager = manager, Project = "Second" });
        await Call("AddProjectWithManager", new { Manager = "Other " + manager, Project = "Third" });

        // This checks that the manager appears exactly once, though it has two projects.
        Assert.Single(Values(await Call("BindManager", new { }), "ManagerName"), manager);
        var projects = await Call("BindManagerProject", new { ManagerID = manager });
        // Order sorts the names, so the test doesn't depend on the order the rows come back in.
        Assert.Equal(new[] { "First", "Second" }, Values(projects, "ProjectName").Order());
        Assert.All(Values(projects, "ProjectID"), id => Assert.True(int.Parse(id) > 0));
        Assert.Empty((await Call("BindManagerProject", new { ManagerID = "Nobody " + manager })).EnumerateArray());
        // A null manager gives an empty list, not a failed call.
        Assert.Empty((await Call("BindManagerProject", new { ManagerID = (string)null })).EnumerateArray());
    }

    [Fact]
    public async Task EmployeeWhoseProjectDoesNotExistIsNotListed()
    {
        var name = "Employee " + Guid.NewGuid();
        // 999999 is taken as an id no project has; the add itself must still succeed.
        await Call("AddNewEmployee", new { Name = name, Email = "", Country = "UK", Project = "999999", Manager = "" });
        Assert.DoesNotContain(name, Values(await Call("BindEmployees", new { }), "Name"));
    }
}
