/*
 * Sends REST requests to the repository server for one account and one set of launch parameters:
 * upload the file named in the parameters, list stored files, and download one to a user-chosen
 * path. Every request carries the configured login and password as headers, and the upload and
 * download also send the external user's id, login and full name. A successful download ends by
 * writing the saved path into the parameters XML and shutting the application down.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;

namespace CalbeFen
{
    class FileController
    {
        private readonly RestClient client;

        public Parameters Parameters = new Parameters();
        public Config Config = new Config();
        public FileController(Config config, Parameters parameters)
        {
            this.Parameters = parameters;
            this.Config = config;
            client = new RestClient(this.Config.Server);
        }

        /// <summary>
        /// Only 201 Created counts as success; any other status shows the status, body and error
        /// text, and exceptions are logged to the console and shown rather than thrown.
        /// </summary>
        public void SendFile(string description)
        {
            try
            {
                var request = new RestRequest("file", Method.POST);
                request.AddHeader("login", this.Config.Login);
                request.AddHeader("password", this.Config.Password);
                request.AddHeader("system", this.Parameters.System);
                request.AddHeader("externalUserId", this.Parameters.User.Id);
                request.AddHeader("externalUserLogin", this.Parameters.User.Login);   
                // Joined with one space: FirstName "A" and LastName "B" give "A B".
                request.AddHeader("externalUserName", $"{this.Parameters.User.FirstName} {this.Parameters.User.LastName}");
                request.AddHeader("description", description);
                request.AddFile("file", this.Parameters.FilePath);
                var response = client.Execute(request);

                if (response.StatusCode != HttpStatusCode.Created)
                {
                    MessageBox.Show($"Response code: {response.StatusCode}\n Response content: {response.Content}\n Response error: {response.ErrorMessage}");
                }
                else
                {
                    MessageBox.Show("Wysłano plik.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Passing true adds the all header. An Unauthorized reply shows a warning but still falls
        /// through to parsing; a null parse result or any exception yields an empty list, so
        /// callers always receive a list.
        /// </summary>
        public List<FileRepository> GetFiles(bool all)
        {
            try
            {
                var request = new RestRequest("file", Method.GET);
                if (all) request.AddHeader("all", "true");
                request.AddHeader("login", this.Config.Login);
                request.AddHeader("password", this.Config.Password);
                
                var response = client.Execute<List<FileRepository>>(request);
                if (response.StatusCode == HttpStatusCode.Unauthorized) MessageBox.Show("Błędny login lub hasło");
                return JsonConvert.DeserializeObject<List<FileRepository>>(response.Content) ?? new List<FileRepository>(); 
                
            }
            catch
            {
                MessageBox.Show("Błąd konfiguracji programu.");
                return new List<FileRepository>();
            }
        }
        /// <summary>
        /// The server is contacted only after the save dialog is confirmed; the stored name goes in
        /// the filename header, while originalName only seeds the dialog.
        /// </summary>
        public void GetFile(string name, string originalName)
        {
            var request = new RestRequest("file", Method.GET);
            request.AddHeader("login", this.Config.Login);
            request.AddHeader("password", this.Config.Password);
            request.AddHeader("filename", name);
            request.AddHeader("externalUserId", this.Parameters.User.Id);
            request.AddHeader("externalUserLogin", this.Parameters.User.Login);
            request.AddHeader("externalUserName", $"{this.Parameters.User.FirstName} {this.Parameters.User.LastName}");

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.FileName = originalName;

            // The filter is built from the extension without its dot: for "report.pdf" extension
            // is "pdf" and the filter becomes "Text documents (.pdf)|*.pdf".
            var extension = Path.GetExtension(originalName).Replace(".", "");
            dialog.DefaultExt = extension;
            dialog.Filter = $"Text documents (.{extension})|*.{extension}";

            var result = dialog.ShowDialog();

            if (result == true)
            {
                string filename = dialog.FileName;
                var response = client.Execute(request);
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    MessageBox.Show($"Response code: {response.StatusCode}\n Response content: {response.Content}\n Response error: {response.ErrorMessage}");
                    return;
                }
                response.RawBytes.SaveAs(filename);
                // Writes the saved file's path into the parameters XML given at launch, replacing
                // its contents, before the whole application exits.
                FileService.GenerateImportFile(filename, this.Parameters.XmlPath);
                Application.Current.Shutdown();
            }
        }
    }
}
