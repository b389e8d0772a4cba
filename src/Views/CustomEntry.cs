/*
 * Declares a sealed MAUI Entry subclass that adds no behavior.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;


namespace App.Views
{
    public sealed class CustomEntry : Entry
    {
        /// <summary>
        /// Only base Entry construction runs here.
        /// </summary>
        public CustomEntry()
        {
        }
    }
}
