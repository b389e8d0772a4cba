/*
 * Declares a MAUI routing effect that resolves its platform effect by a name from StringTable.
 */
using Microsoft.Maui.Controls;

namespace App.Views;

public sealed class PayCleanEffect : RoutingEffect
{
    public PayCleanEffect() : base(StringTable.aka(1793869596))
    {
    }
}
