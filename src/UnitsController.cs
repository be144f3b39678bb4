/*
 * Handles unit lookup and unit passwords over REST, using a server address it reads from
 * config.xml itself in its constructor. GetUnits fetches the list without credentials,
 * SaveUnitPassword sets a unit's password and returns its MD5 hex, and VerifyUnitPassword asks the
 * server whether a password is right.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Xml;

namespace CalbeFen
{
  class UnitsController
  {
    private readonly RestClient client;

    public Config Config = new Config();

    public UnitsController()
    {
      this.ReadConfig(AppDomain.CurrentDomain.BaseDirectory + "config.xml");
      client = new RestClient(Config.Server);
    }

    /// <summary>
    /// Any status other than 200 throws WebException carrying the client's error text, so callers
    /// must catch it.
    /// </summary>
    public List<Unit> GetUnits()
    {
      var request = new RestRequest("user", Method.GET);
      var response = client.Execute<List<Unit>>(request);
      if (response.StatusCode != HttpStatusCode.OK) throw new WebException(response.ErrorMessage);
      return JsonConvert.DeserializeObject<List<Unit>>(response.Content);
    }
    /// <summary>
    /// Only 201 Created counts as success; failures and exceptions show a message and return null.
    /// The plain password is sent, and the returned MD5 hex is what callers store.
    /// </summary>
    public string SaveUnitPassword(int unitId, string password)
    {
      try
      {
        var request = new RestRequest("password", Method.POST);
        request.AddHeader("login", unitId.ToString());
        request.AddHeader("password", password);
        var response = client.Execute(request);

        if (response.StatusCode != HttpStatusCode.Created)
        {
          MessageBox.Show(response.ErrorMessage);
          return null;
        }

        return MD5Validator.GetMd5Hash(password);

      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
        MessageBox.Show(ex.Message);
        return null;
      }
    }
    /// <summary>
    /// The request is executed twice: the first reply's status selects the branch and the second
    /// reply's body is parsed as the boolean answer. Both 200 and 401 return that answer; other
    /// statuses and exceptions show a message and return false.
    /// </summary>
    public bool VerifyUnitPassword(int unitId, string password)
    {
      try
      {
        var request = new RestRequest("password", Method.GET);
        request.AddHeader("login", unitId.ToString());
        request.AddHeader("password", password);
        var response = client.Execute(request);
        var result = client.Execute<bool>(request).Content;
        var verification = JsonConvert.DeserializeObject<bool>(result);

        if (response.StatusCode == HttpStatusCode.OK)
        {
          return verification;
        }
        else if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
          return verification;
        }
        else
        {
          MessageBox.Show(response.ErrorMessage);
          return false;
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
        MessageBox.Show(ex.Message);
        return false;
      }
    }

    private void ReadConfig(string path)
    {
      var doc = new XmlDocument();
      doc.Load(path);

      this.Config.Login = this.ReadValue(doc, "/config/login");
      this.Config.Password = this.ReadValue(doc, "/config/password");
      this.Config.Server = this.ReadValue(doc, "/config/server");
    }
    private string ReadValue(XmlDocument doc, string nodePath)
    {
      return doc?.DocumentElement?.SelectSingleNode(nodePath)?.InnerText;
    }
  }
}
