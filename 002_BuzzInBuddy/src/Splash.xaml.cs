using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace BuzzInBuddy
{
  /// <summary>
  ///   Interaction logic for Splash.xaml
  /// </summary>
  public partial class Splash : Window
  {
    public Splash() => InitializeComponent();

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Sleeping on a thread-pool task keeps the UI thread free, so the splash renders for about
      // three seconds before it closes itself.
      await Task.Run(() => Thread.Sleep(3000));
      Close();
    }
  }
}
