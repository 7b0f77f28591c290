/*
 * Holds one employee's details as read/write properties. The page's web methods fill only the
 * properties their query returns and send arrays of these objects back to the browser.
 */
using System.Web;

namespace jQueryPopUp
{
    public class Employee
    {
        /// <summary>
        /// Until a property is set, it keeps its default of 0 or null. A record that a web method
        /// only partly fills keeps those defaults in the fields it skips.
        /// </summary>
        int _ID;
        string _Name;
        string _Email;
        string _Country;
        string _ProjectID;
        string _ProjectName;
        string _ManagerName;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }
        public string ProjectID
        {
            get { return _ProjectID; }
            set { _ProjectID = value; }
        }
        public string ProjectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; }
        }
        public string ManagerName
        {
            get { return _ManagerName; }
            set { _ManagerName = value; }
        }
    }
}
