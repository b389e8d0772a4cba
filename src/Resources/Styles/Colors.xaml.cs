/*
 * Code-behind of a XAML resource dictionary, whose constructor loads its entries through
 * InitializeComponent.
 */
namespace App.Resources.Styles;

public partial class ColorResources : ResourceDictionary
{
    public ColorResources()
    {
        InitializeComponent();
    }
}
