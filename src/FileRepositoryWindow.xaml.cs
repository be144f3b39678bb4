/*
 * Upload form window; exit starts true and Button_Send_Click clears it, so MainWindow's Closing
 * handler can tell a send from a dismissal.
 */
using System.Windows;

namespace CalbeFen
{
    /// <summary>
    /// Interaction logic for FileRepositoryWindow.xaml
    /// </summary>
    public partial class FileRepositoryWindow : Window
    {
        public bool exit = true;
        public FileRepositoryWindow()
        {
            InitializeComponent();
        }

        private void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            exit = false;
        }
    }
}
