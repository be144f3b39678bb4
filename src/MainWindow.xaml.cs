/*
 * Drives the program from the main window's constructor: it ensures and loads the config, reads
 * the parameters XML named by the first command-line argument, then starts unit selection when no
 * login is stored or goes straight to RunApplication. Unit selection chains windows through click
 * and Closing events: a unit list, then a new-password or password window, which saves login and
 * hashed password to the config before calling RunApplication. RunApplication shows the upload
 * form when the parameters give a file path and the file grid otherwise. Closing a child window
 * while its exit flag is still true closes this window too.
 */
using CalbeFen.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace CalbeFen
{
    public partial class MainWindow : Window
    {
        private FileController fileController;
        private Config Config;
        /// <summary>
        /// Stays null when no command-line argument was given; RunApplication then closes before
        /// using it.
        /// </summary>
        private Parameters Parameters;
        private string[] Args;
        private UnitsController unitsController;
        /// <summary>
        /// Set by Button_Units_Click or MainWindow_Closing and read by both password handlers to
        /// decide which flow they are in.
        /// </summary>
        private Unit SelectedUnit;
        private UnitsWindow unitsWindow;
        private NewPassword newPasswordWindow;
        private NewPassword passwordWindow;
        private FileRepositoryWindow fileRepositoryWindow;
        private readonly string WysylkaPath = @"c:\users\jdoe\documents\import.xml";
        private readonly string ConfigPath = AppDomain.CurrentDomain.BaseDirectory + "config.xml";
        public MainWindow()
        {
            InitializeComponent();

            try
            {
                Args = Environment.GetCommandLineArgs();
                // A default config is created first so ReadConfig never loads a missing file on
                // first run.
                FileService.CheckConfigFile(ConfigPath);
                Config = FileService.ReadConfig(ConfigPath);
                // Args[0] is the executable path, so the parameters file is the first real
                // argument.
                if (Args.Length > 1) Parameters = FileService.ReadParameters(Args[1]);

                // The third grid column is shown only when the stored login and password match the
                // admin pair.
                if (Config.Login != "admin" || Config.Password != "<ADMIN_PASSWORD_HASH>")
                {
                    DataGridFiles.Columns[2].Visibility = Visibility.Hidden;
                }

                unitsController = new UnitsController();

                // An empty login, as in the default config, means no unit has been chosen yet.
                if (String.IsNullOrEmpty(Config.Login))
                {
                    OpenUnitsWindow();
                }
                else
                {
                    RunApplication(Config, Parameters);
                }
            }
            catch(Exception ex)
            {
                // Setup failures, including a WebException from GetUnits on a non-OK reply, land
                // here and close the window.
                Console.WriteLine(ex);
                MessageBox.Show("Błąd połączenia z internetem lub błędne dane logowania.");
                Close();
            }
        }

        /// <summary>
        /// Uses the first selected row, passing its UUID as the server-side name and its Name as
        /// the name offered in the save dialog.
        /// </summary>
        private void ButtonDownload_Click(object sender, RoutedEventArgs e)
        {
            if (DataGridFiles.SelectedCells.Count > 0)
            {
                var selected = (FileRepository)DataGridFiles.SelectedItems[0];
                fileController.GetFile(selected.UUID, selected.Name);
            }
        }

        /// <summary>
        /// The two checkbox handlers reload the grid with every file when checked or the default
        /// listing when unchecked.
        /// </summary>
        private void CheckBoxDownloadAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                DataGridFiles.ItemsSource = new ObservableCollection<FileRepository>(fileController.GetFiles(true));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                MessageBox.Show("Błąd połączenia z internetem.");
                Close();
            }
        }
        private void CheckBoxDownloadAll_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                DataGridFiles.ItemsSource = new ObservableCollection<FileRepository>(fileController.GetFiles(false));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                MessageBox.Show("Błąd połączenia z internetem.");
                Close();
            }
        }

        /// <summary>
        /// With no parameters file given, shows an error and closes. Otherwise an empty FilePath
        /// selects browse mode, which shows this window and fills the grid, and a non-empty one
        /// opens the upload form without showing this window.
        /// </summary>
        private void RunApplication(Config config, Parameters parameters)
        {
            if(Args.Length <= 1)
            {
                MessageBox.Show("Brak ustawionego atrybutu ze ścieżką do pliku.");
                Close();
            }
            else
            {
                fileController = new FileController(config, parameters);
                if (String.IsNullOrEmpty(fileController.Parameters.FilePath))
                {
                    Show();
                    DataGridFiles.ItemsSource = new ObservableCollection<FileRepository>(fileController.GetFiles(false));
                }
                else
                {
                    OpenFileRepositoryWindow();
                }
            }
        }

        /// <summary>
        /// exit still true means the form was closed without sending, so the program ends.
        /// </summary>
        private void FileRepositoryWindow_Closing(object sender, CancelEventArgs e)
        {
            if (((FileRepositoryWindow)sender).exit) Close();
        }

        /// <summary>
        /// Reads the whole rich text box as plain text for the description, uploads it, then closes
        /// both the form and this window whatever the upload result.
        /// </summary>
        private void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            string value = new System.Windows.Documents.TextRange(
                fileRepositoryWindow.RichTextBox_Description.Document.ContentStart,
                fileRepositoryWindow.RichTextBox_Description.Document.ContentEnd
                ).Text;
            fileController.SendFile(value);
            fileRepositoryWindow.Close();
            Close();
        }

        /// <summary>
        /// Expects a UnitsWindow as sender and branches like Button_Units_Click: no unit closes the
        /// program, otherwise the login becomes the unit id and the window matching EmptyPassword
        /// opens.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            SelectedUnit = ((UnitsWindow)sender).SelectedUnit;
            if (SelectedUnit == null)
            {
                Close();
            }
            else
            {
                if (SelectedUnit.EmptyPassword)
                {
                    Config.Login = SelectedUnit.UnitId.ToString();
                    OpenUnitNewPasswordWindow();
                }
                else
                {
                    Config.Login = SelectedUnit.UnitId.ToString();
                    OpenUnitPasswordWindow();
                }
            }
        }

        private void NewPasswordWindow_Closing(object sender, CancelEventArgs e)
        {
            if (((NewPassword)sender).exit) Close();
        }
        private void PasswordWindow_Closing(object sender, CancelEventArgs e)
        {
            if (((NewPassword)sender).exit) Close();
        }

        private void UnitsWindow_Closing(object sender, CancelEventArgs e)
        {
            if (((UnitsWindow)sender).exit) Close();
        }

        /// <summary>
        /// SaveUnitPassword returns the MD5 hex of the new password or null on failure, and null
        /// leaves the window open for another try. On success the unit id and hash go to config.xml
        /// and Config, the window closes, and RunApplication continues.
        /// </summary>
        private void Button_NewPassword_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedUnit == null)
            {
                Close();
            }
            else
            {
                var password = newPasswordWindow.TextBox_Password.Text;

                if (SelectedUnit.EmptyPassword)
                {
                    password = unitsController.SaveUnitPassword(SelectedUnit.UnitId, password);
                    if (password == null) return;
                    FileService.SaveConfig(ConfigPath, SelectedUnit.UnitId.ToString(), password);
                    Config.Password = password;
                    newPasswordWindow.Close();
                    RunApplication(Config, Parameters);
                }
                else
                {
                    Close();
                }
            }
        }
        /// <summary>
        /// The typed password is checked with the server; only when it is accepted is its MD5 hex
        /// saved to config.xml and Config before RunApplication runs. A rejected password shows a
        /// message and keeps the window open.
        /// </summary>
        private void Button_Password_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedUnit == null)
            {
                Close();
            }
            else
            {
                var password = passwordWindow.TextBox_Password.Text;

                if (!SelectedUnit.EmptyPassword)
                {
                    var verificated = unitsController.VerifyUnitPassword(SelectedUnit.UnitId, password);

                    if (verificated)
                    {
                        password = MD5Validator.GetMd5Hash(password);
                        FileService.SaveConfig(ConfigPath, SelectedUnit.UnitId.ToString(), password);
                        Config.Password = password;
                        FileService.SaveConfig(ConfigPath, SelectedUnit.UnitId.ToString(), password);
                        RunApplication(Config, Parameters);
                        passwordWindow.Close();
                    }
                    else
                    {
                        MessageBox.Show("Błędne hasło.");
                    }
                }
                else
                {
                    Close();
                }
            }
        }

        private void Button_Units_Click(object sender, RoutedEventArgs e)
        {
            // as yields null when nothing is selected, which closes the program.
            SelectedUnit = unitsWindow.ListBox_Units.SelectedItem as Unit;

            if(SelectedUnit == null)
            {
                Close();
            }
            else
            {
                if (SelectedUnit.EmptyPassword)
                {
                    Config.Login = SelectedUnit.UnitId.ToString();
                    OpenUnitNewPasswordWindow();
                }
                else
                {
                    Config.Login = SelectedUnit.UnitId.ToString();
                    OpenUnitPasswordWindow();
                }

                unitsWindow.Close();
            }
        }
        /// <summary>
        /// GetUnits throws on a non-OK reply; the exception propagates to the constructor's catch.
        /// </summary>
        private void OpenUnitsWindow()
        {
            var units = unitsController.GetUnits();
            unitsWindow = new UnitsWindow(units);
            unitsWindow.Closing += UnitsWindow_Closing;
            unitsWindow.Button_Units.Click += Button_Units_Click;
            unitsWindow.Show();
        }

        private void OpenUnitNewPasswordWindow()
        {
            newPasswordWindow = new NewPassword();
            newPasswordWindow.Button_Password.Click += Button_NewPassword_Click;
            newPasswordWindow.Closing += NewPasswordWindow_Closing;
            newPasswordWindow.Show();
        }
        /// <summary>
        /// Reuses the NewPassword window with a login title and button text, wired to the verify
        /// handler instead of the save handler.
        /// </summary>
        private void OpenUnitPasswordWindow()
        {
            passwordWindow = new NewPassword();
            passwordWindow.Title = "Podaj hasło jednostki";
            passwordWindow.Button_Password.Content = "Zaloguj";
            passwordWindow.Closing += PasswordWindow_Closing;
            passwordWindow.Button_Password.Click += Button_Password_Click;
            passwordWindow.Show();
        }

        /// <summary>
        /// Prefills the upload form from the launch parameters: the user field gets the login, the
        /// code field the id, and the name field first and last name joined by a space.
        /// </summary>
        private void OpenFileRepositoryWindow()
        {
            fileRepositoryWindow = new FileRepositoryWindow();
            fileRepositoryWindow.Closing += FileRepositoryWindow_Closing;
            fileRepositoryWindow.Button_Send.Click += Button_Send_Click;
            fileRepositoryWindow.TextBox_FileName.Text = fileController.Parameters.FilePath;
            fileRepositoryWindow.TextBox_UserName.Text = fileController.Parameters.User.Login;
            fileRepositoryWindow.TextBox_UserCode.Text = fileController.Parameters.User.Id;
            fileRepositoryWindow.TextBox_UserFirstName.Text = fileController.Parameters.User.FirstName + " " + fileController.Parameters.User.LastName;
            fileRepositoryWindow.RichTextBox_Description.AppendText(fileController.Parameters.Description);
            fileRepositoryWindow.Show();

        }
    }
}
