/*
 * Launch parameters read from the XML given on the command line; User starts non-null so its
 * fields can be assigned directly.
 */
namespace CalbeFen
{
    public class User
    {
        public string Id;
        public string Login;
        public string FirstName;
        public string LastName;
    }

    public class Parameters
    {
        public string System;
        public string FilePath;
        public string Description;
        public string XmlPath;
        public User User = new User();
    }
}
