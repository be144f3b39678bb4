/*
 * Tests FileService's XML helpers against files in a temporary directory: reading the parameters
 * file, creating and reading the config file, saving login and password, and writing the import
 * file. xUnit builds a new instance for each test, so every test gets its own empty directory,
 * which Dispose deletes with its contents.
 */
using System;
using System.IO;
using Xunit;

namespace CalbeFen.Tests
{
    public class FileServiceTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void ReadParameters_ReadsEveryField()
        {
            var path = Path.Combine(dir, "params.xml");
            File.WriteAllText(path, "<filerepository><system>SYS</system><filepath>c:\\a.pdf</filepath>" +
                "<description>Opis</description><user><id>7</id><login>jan</login>" +
                "<firstname>Jan</firstname><lastname>Kowalski</lastname></user></filerepository>");

            var parameters = FileService.ReadParameters(path);

            Assert.Equal("SYS", parameters.System);
            Assert.Equal("c:\\a.pdf", parameters.FilePath);
            Assert.Equal("Opis", parameters.Description);
            Assert.Equal("7", parameters.User.Id);
            Assert.Equal("jan", parameters.User.Login);
            Assert.Equal("Jan", parameters.User.FirstName);
            Assert.Equal("Kowalski", parameters.User.LastName);
            // XmlPath holds the path the parameters were read from, not a value taken from the
            // XML.
            Assert.Equal(path, parameters.XmlPath);
        }

        [Fact]
        public void CheckConfigFile_CreatesMissingAndKeepsExisting()
        {
            var path = Path.Combine(dir, "config.xml");

            // On a missing file CheckConfigFile writes defaults: an empty login and password and
            // the example server address.
            FileService.CheckConfigFile(path);
            var config = FileService.ReadConfig(path);
            Assert.Equal("", config.Login);
            Assert.Equal("", config.Password);
            Assert.Equal("http://repo.example:5029", config.Server);

            File.WriteAllText(path, "<config><login>5</login><password>h</password><server>http://x</server></config>");
            // Run on an existing file, it keeps the written content, so the custom server address
            // survives.
            FileService.CheckConfigFile(path);
            Assert.Equal("http://x", FileService.ReadConfig(path).Server);
        }

        [Fact]
        public void SaveConfig_KeepsPasswordWhenNoneGiven()
        {
            var path = Path.Combine(dir, "config.xml");
            FileService.CheckConfigFile(path);

            FileService.SaveConfig(path, "3", "hash1");
            // The overload without a password changes only the login and leaves the stored hash
            // untouched.
            FileService.SaveConfig(path, "4");
            var config = FileService.ReadConfig(path);
            Assert.Equal("4", config.Login);
            Assert.Equal("hash1", config.Password);

            FileService.SaveConfig(path, "4", "hash2");
            Assert.Equal("hash2", FileService.ReadConfig(path).Password);
        }

        [Fact]
        public void GenerateImportFile_WritesAndReplacesPath()
        {
            var path = Path.Combine(dir, "import.xml");

            FileService.GenerateImportFile("/tmp/first.pdf", path);
            Assert.Equal("/tmp/first.pdf", File.ReadAllText(path).Trim());

            // A second call overwrites the file instead of appending; Trim allows for a trailing
            // newline.
            FileService.GenerateImportFile("/tmp/second.pdf", path);
            Assert.Equal("/tmp/second.pdf", File.ReadAllText(path).Trim());
        }
    }
}
