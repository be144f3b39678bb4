/*
 * Unit list window; the list constructor binds the units, preselects the first and focuses the
 * list, logging rather than throwing any error there.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace CalbeFen
{
  /// <summary>
  /// Interaction logic for UnitsWindow.xaml
  /// </summary>
  public partial class UnitsWindow : Window
  {
    /// <summary>
    /// Cleared by the select button, so MainWindow's Closing handler can tell a selection from a
    /// dismissal.
    /// </summary>
    public bool exit = true;
    public Unit SelectedUnit;

    public UnitsWindow()
    {
      InitializeComponent();
    }
    public UnitsWindow(List<Unit> units)
    {
      InitializeComponent();
      try
      {
        ListBox_Units.ItemsSource = units;
        ListBox_Units.SelectedIndex = 0;
        ListBox_Units.Focus();
      }
      catch(Exception ex)
      {
        Console.WriteLine(ex);
      }
    }
    private void Button_Units_Click(object sender, RoutedEventArgs e)
    {
      exit = false;
    }
  }
}
