/*
 * Reads and writes the program's small XML and text files: launch parameters, the config with
 * login, password and server, and the import file written after a download. Reads go through
 * ReadValue, so a missing node yields null rather than an error.
 */
using System;
using System.IO;
using System.Xml;

namespace CalbeFen
{
    public static class FileService
    {
        /// <summary>
        /// XmlPath keeps the source path so a later download can write its result back into this
        /// same file.
        /// </summary>
        public static Parameters ReadParameters(string path)
        {
            var parameters = new Parameters();
            var doc = new XmlDocument();
            doc.Load(path);

            parameters.System = ReadValue(doc, "/filerepository/system");
            parameters.FilePath = ReadValue(doc, "/filerepository/filepath");
            parameters.Description = ReadValue(doc, "/filerepository/description");
            parameters.User.Id = ReadValue(doc, "/filerepository/user/id");
            parameters.User.Login = ReadValue(doc, "/filerepository/user/login");
            parameters.User.FirstName = ReadValue(doc, "/filerepository/user/firstname");
            parameters.User.LastName = ReadValue(doc, "/filerepository/user/lastname");
            parameters.XmlPath = path;

            return parameters;
        }

        public static Config ReadConfig(string path)
        {
            var config = new Config();
            var doc = new XmlDocument();
            doc.Load(path);

            config.Login = ReadValue(doc, "/config/login");
            config.Password = ReadValue(doc, "/config/password");
            config.Server = ReadValue(doc, "/config/server");

            return config;
        }

        /// <summary>
        /// Login is always overwritten, but the password only when a non-empty value is passed, so
        /// calling with just a login keeps the stored one.
        /// </summary>
        public static Config SaveConfig(string path, string login, string password = null)
        {
            var config = new Config();
            var doc = new XmlDocument();
            doc.Load(path);

            doc.SelectSingleNode("/config/login").InnerText = login;
            if (!String.IsNullOrEmpty(password)) doc.SelectSingleNode("/config/password").InnerText = password;
            doc.Save(path);

            return config;
        }


        private static string ReadValue(XmlDocument doc, string nodePath)
        {
            return doc?.DocumentElement?.SelectSingleNode(nodePath)?.InnerText;
        }

        /// <summary>
        /// Creates a default config with empty login and password, which makes MainWindow start
        /// with unit selection.
        /// </summary>
        public static void CheckConfigFile(string path)
        {
            if (!File.Exists(path))
            {
                var content = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<config>\n<login></login>\n<password></password>\n<server>http://repo.example:5029</server></config>";
                File.WriteAllText(path, content);
            }
        }

        /// <summary>
        /// Both branches replace the whole file with the path; the existing-file branch adds a
        /// trailing newline, the new-file branch does not.
        /// </summary>
        public static void GenerateImportFile(string filePath, string importPath)
        {
            if (!File.Exists(importPath))
            {
                File.WriteAllText(importPath, filePath);
            }
            else
            {
                using (var sw = new StreamWriter(importPath, false)) sw.WriteLine(filePath);
            }
        }
    }
}
