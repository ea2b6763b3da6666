/*
 * Creates the main window and makes a new ServiceDocumentsViewModel its binding source.
 */
using System.Windows;
using System.Windows.Controls;
using ServiceAssignmentUpdater.ViewModels;

namespace ServiceAssignmentUpdater
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // The view model's constructor already fetches and fills the assignment list, before
            // the window shows.
            DataContext = new ServiceDocumentsViewModel();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
