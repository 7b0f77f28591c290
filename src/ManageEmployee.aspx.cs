/*
 * Runs an employee-management page. On first load it binds a one-row placeholder table to the
 * grid, and static methods marked WebMethod let browser script read and write the EmployeeDB
 * database. Each method opens its own SqlConnection and runs one SQL statement. The read methods
 * copy each result row into a new Employee that holds only the columns their query returns.
 * BindManager lists leader names, BindManagerProject lists the projects of one leader, and the two
 * Add methods insert project or employee rows, with no state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

namespace jQueryPopUp
{
    public partial class ManageEmployee : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The placeholder is bound only on the first request, so a postback does not replace
            // the grid's contents with the empty row again.
            if (!Page.IsPostBack)
            {
                BindGridWithDummyRow();

            }
        }


        /// <summary>
        /// Binds one empty row with the grid's column names so the grid renders its header on
        /// first load; the rows are filled in the browser from BindEmployees.
        /// </summary>
        public void BindGridWithDummyRow()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("Name");
            dt.Columns.Add("Email");
            dt.Columns.Add("Country");
            dt.Columns.Add("ProjectID");
            dt.Columns.Add("ManagerName");
            // One empty row, so the grid renders its header; the script replaces it with the employees.
            dt.Rows.Add();
            gvData.DataSource = dt;
            gvData.DataBind();
        }


        /// <summary>
        /// Marked static and WebMethod so script can call it without a page instance. The inner
        /// join leaves out any employee whose ProjectID matches no Project row.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static Employee[] BindEmployees()
        {
            // Each method builds its own connection, and the using blocks close it whether the
            // method returns or throws.
            string constr = "Data Source=.;Initial Catalog=EmployeeDB;Persist Security Info=True;User ID=sa;password=YOUR_PASSWORD";
            DataTable dt = new DataTable();
            List<Employee> Employeeslist = new List<Employee>();
            using (SqlConnection con = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand("select e.ID, e.Name,e.Email,e.Country,p.ProjectName,e.ManagerName from Employee as e Inner join project as p on e.ProjectID=p.ProjectID"))
                {
                    cmd.Connection = con;
                    con.Open();
                    // Fill reads every result row into dt before the loop starts. The connection
                    // is already open, so Fill leaves it open for the using block to close.
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(dt);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Employee employee = new Employee();
                        // ID passes through its string form before Convert.ToInt32, so a NULL ID
                        // becomes "" and throws FormatException.
                        employee.ID = Convert.ToInt32(dr["ID"].ToString());
                        // ToString turns SQL NULL into an empty string, so these properties are
                        // never null for a returned row.
                        employee.Name = dr["Name"].ToString();
                        employee.Email = dr["Email"].ToString();
                        employee.Country = dr["Country"].ToString();
                        employee.ProjectID = dr["ProjectName"].ToString();
                        employee.ManagerName = dr["ManagerName"].ToString();
                        Employeeslist.Add(employee);
                    }
                }
            }
            // A query with no rows yields an empty array, not null.
            return Employeeslist.ToArray();
        }


        [System.Web.Services.WebMethod]
        public static Employee[] BindManager()
        {
            string constr = "Data Source=.;Initial Catalog=EmployeeDB;Persist Security Info=True;User ID=sa;password=YOUR_PASSWORD";
            DataTable dt = new DataTable();
            List<Employee> Employeeslist = new List<Employee>();
            using (SqlConnection con = new SqlConnection(constr))
            {
                // DISTINCT returns each leader once even when that leader has several projects.
                // Each name is wrapped in an Employee with only ManagerName set.
                using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT ProjectLeader from Project"))
                {
                    cmd.Connection = con;
                    con.Open();
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(dt);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Employee employee = new Employee();
                        employee.ManagerName = dr["ProjectLeader"].ToString();
                        Employeeslist.Add(employee);
                    }
                }
            }
            return Employeeslist.ToArray();
        }


        /// <summary>
        /// ManagerID is compared with ProjectLeader, which BindManager returns as a name. The
        /// caller passes a leader name here, for example one from BindManager.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static Employee[] BindManagerProject(string ManagerID)
        {
            string constr = "Data Source=.;Initial Catalog=EmployeeDB;Persist Security Info=True;User ID=sa;password=YOUR_PASSWORD";
            DataTable dt = new DataTable();
            List<Employee> Employeeslist = new List<Employee>();
            using (SqlConnection con = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT ProjectID, ProjectName from Project WHERE ProjectLeader=@ProjectLeader"))
                {
                    // The value goes in as a parameter, not as SQL text. A null argument becomes
                    // "", which matches only leaders stored as an empty string.
                    cmd.Parameters.AddWithValue("@ProjectLeader", ManagerID ?? string.Empty);
                    cmd.Connection = con;
                    con.Open();
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(dt);
                    foreach (DataRow dr in dt.Rows)
                    {
                        Employee employee = new Employee();
                        employee.ProjectID = dr["ProjectID"].ToString();
                        employee.ProjectName = dr["ProjectName"].ToString();
                        Employeeslist.Add(employee);
                    }
                }
            }
            return Employeeslist.ToArray();
        }


        /// <summary>
        /// Inserts one Project row from a name and a leader. ProjectID is not supplied, so its
        /// value comes from the database.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static void AddProjectWithManager(string Manager, string Project)
        {
            string constr = "Data Source=.;Initial Catalog=EmployeeDB;Persist Security Info=True;User ID=sa;password=YOUR_PASSWORD";
            DataTable dt = new DataTable();
            using (SqlConnection con = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand("INSERT INTO Project (ProjectName, ProjectLeader) VALUES (@ProjectName , @ProjectLeader)"))
                {
                    // A null from the caller becomes "", so the insert never sends a NULL for
                    // these columns.
                    cmd.Parameters.AddWithValue("@ProjectName", Project ?? string.Empty);
                    cmd.Parameters.AddWithValue("@ProjectLeader", Manager ?? string.Empty);
                    cmd.Connection = con;
                    con.Open();
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(dt);
                }
            }
        }



        /// <summary>
        /// Inserts one Employee row. Project is written to the ProjectID column, so the caller
        /// passes a project's ID, such as one returned by BindManagerProject.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static void AddNewEmployee(string Name, string Email, string Country, string Project, string Manager)
        {
            string constr = "Data Source=.;Initial Catalog=EmployeeDB;Persist Security Info=True;User ID=sa;password=YOUR_PASSWORD";
            DataTable dt = new DataTable();
            using (SqlConnection con = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand("INSERT INTO Employee (Name, Email, Country, ProjectID, ManagerName) VALUES (@Name , @Email , @Country , @ProjectID , @ManagerName)"))
                {
                    // Each null argument becomes "" before it is bound. For example, a form sent
                    // without an email stores Email as an empty string, not NULL.
                    cmd.Parameters.AddWithValue("@Name", Name ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Email", Email ?? string.Empty);
                    cmd.Parameters.AddWithValue("@Country", Country ?? string.Empty);
                    cmd.Parameters.AddWithValue("@ProjectID", Project ?? string.Empty);
                    cmd.Parameters.AddWithValue("@ManagerName", Manager ?? string.Empty);
                    cmd.Connection = con;
                    con.Open();
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(dt);
                }
            }
        }

     
    }
}
