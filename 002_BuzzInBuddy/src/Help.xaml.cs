namespace BuzzInBuddy;

using System.Windows;

/// <summary>Interaction logic for Help.xaml.</summary>
public partial class Help
{
    /// <summary>Initializes a new instance of the <see cref="Help"/> class.</summary>
    public Help()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Closes the dialog; the button is the default, so Enter also lands here.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
