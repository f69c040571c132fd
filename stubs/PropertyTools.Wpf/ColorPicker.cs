// Stand-in for PropertyTools.Wpf's ColorPicker, which NuGet does not serve here: a ComboBox of the
// named colours of System.Windows.Media.Colors. A colour that is not among them reads back as null.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

namespace PropertyTools.Wpf;

public class ColorPicker : ComboBox
{
    private static readonly PropertyInfo[] Named = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static);

    public ColorPicker() => ItemsSource = Named.Select(p => p.Name).ToArray();

    public Color? SelectedColor
    {
        get => SelectedIndex < 0 ? null : (Color)Named[SelectedIndex].GetValue(null)!;
        set => SelectedIndex = Array.FindIndex(Named, p => (Color)p.GetValue(null)! == value);
    }
}
