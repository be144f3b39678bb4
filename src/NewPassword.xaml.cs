/*
 * Password entry window used both to set and to check a unit password; exit stays true unless its
 * button was clicked.
 */
using System.Windows;

namespace CalbeFen
{
    /// <summary>
    /// Interaction logic for NewPassword.xaml
    /// </summary>
    public partial class NewPassword : Window
    {
        public bool exit = true;
        public NewPassword()
        {
            InitializeComponent();
        }

        private void Button_Password_Click(object sender, RoutedEventArgs e)
        {
            exit = false;
        }
    }
}
