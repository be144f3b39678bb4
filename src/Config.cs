/*
 * Holds the login, password and server address read from the config XML.
 */
namespace CalbeFen
{
    public class Config
    {
        public string Login;
        public string Password;
        public string Server;
    }
}
