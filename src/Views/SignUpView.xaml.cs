/*
 * Code-behind for a sign-up page whose view model is supplied by the caller and bound to the page,
 * and which offers suggestions as the user types. The page holds a fixed list of suggestion
 * strings, all_villages, and shows all of it when the page is created. Each text change narrows
 * the shown list to case-insensitive substring matches and scrolls the page toward the register
 * button. Picking a suggestion copies it into the vilageTxt entry and hides the list. Both event
 * handlers read and replace suggestionsList.ItemsSource, so the list always shows the result of
 * the latest filter or the full list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Linq;

namespace App.Views
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public sealed partial class SignUpView : global::Microsoft.Maui.Controls.ContentPage
	{
        /// <summary>
        /// Kept alongside BindingContext so the page holds the same view model instance it binds
        /// to.
        /// </summary>
        ProfileViewModel vm;
        /// <summary>
        /// Built once per page instance from StringTable.aka lookups, and never changed afterwards.
        /// Its order is the order shown in suggestionsList, and filtering keeps that order because
        /// Where preserves sequence order.
        /// </summary>
        List<string> all_villages = new List<string>
        {
          StringTable.aka(1793873564),
StringTable.aka(1793873543),
StringTable.aka(1793873580),
StringTable.aka(1793873631),
StringTable.aka(1793873644),
StringTable.aka(1793873431),
StringTable.aka(1793873470),
StringTable.aka(1793873441),
StringTable.aka(1793873488),
StringTable.aka(1793873473),
StringTable.aka(1793873516),
StringTable.aka(1793874333),
StringTable.aka(1793874318),
StringTable.aka(1793874365),
StringTable.aka(1793874346),
StringTable.aka(1793874391),
StringTable.aka(1793874428),
StringTable.aka(1793874409),
StringTable.aka(1793874198),
StringTable.aka(1793874237),
StringTable.aka(1793874212),
StringTable.aka(1793874257),
StringTable.aka(1793874302),
StringTable.aka(1793874279),
StringTable.aka(1793874108),
StringTable.aka(1793874095),
StringTable.aka(1793874132),
StringTable.aka(1793874113),
StringTable.aka(1793874154),
StringTable.aka(1793873941),
StringTable.aka(1793873920),
StringTable.aka(1793873967),
StringTable.aka(1793874010),
StringTable.aka(1793873995),
StringTable.aka(1793874034),
StringTable.aka(1793874847),
StringTable.aka(1793874818),
StringTable.aka(1793874863),
StringTable.aka(1793874900),
StringTable.aka(1793874883),
StringTable.aka(1793874922),
StringTable.aka(1793874707),
StringTable.aka(1793874742),
StringTable.aka(1793874777),
StringTable.aka(1793874756),
StringTable.aka(1793874803),
StringTable.aka(1793874586),
StringTable.aka(1793874567),
StringTable.aka(1793874610),
StringTable.aka(1793874655),
StringTable.aka(1793874632),
StringTable.aka(1793874683),
StringTable.aka(1793874660),
StringTable.aka(1793874455),
StringTable.aka(1793874494),
StringTable.aka(1793874473),
StringTable.aka(1793874516),
StringTable.aka(1793874497),
StringTable.aka(1793874536),
StringTable.aka(1793875351),
StringTable.aka(1793875390),
StringTable.aka(1793875365),
StringTable.aka(1793875410),
StringTable.aka(1793875455),
StringTable.aka(1793875430),
StringTable.aka(1793875217),
StringTable.aka(1793875258),
StringTable.aka(1793875233),
StringTable.aka(1793875268),
StringTable.aka(1793875319),
StringTable.aka(1793875296),
StringTable.aka(1793875089),
StringTable.aka(1793875132),
StringTable.aka(1793875119),
StringTable.aka(1793875162),
StringTable.aka(1793875147),
StringTable.aka(1793875182),
StringTable.aka(1793874957),
StringTable.aka(1793875006),
StringTable.aka(1793874987),
StringTable.aka(1793875030),
StringTable.aka(1793875011),
StringTable.aka(1793875870),
StringTable.aka(1793875859),
StringTable.aka(1793875902),
StringTable.aka(1793875887),
StringTable.aka(1793875916),
StringTable.aka(1793875959),
StringTable.aka(1793875740),
StringTable.aka(1793875727),
StringTable.aka(1793875748),
StringTable.aka(1793875803),
StringTable.aka(1793875838),
StringTable.aka(1793875819),
StringTable.aka(1793875606),
StringTable.aka(1793875585),
StringTable.aka(1793875628),
StringTable.aka(1793875665),
StringTable.aka(1793875650),
StringTable.aka(1793875685),
StringTable.aka(1793875478),
StringTable.aka(1793875461),
StringTable.aka(1793875508),
StringTable.aka(1793875495),
StringTable.aka(1793875536),
StringTable.aka(1793875527),
StringTable.aka(1793875570),
StringTable.aka(1793875553),
StringTable.aka(1793876362),
StringTable.aka(1793876389),
StringTable.aka(1793876416),
StringTable.aka(1793876457),
StringTable.aka(1793876240),
StringTable.aka(1793876283),
StringTable.aka(1793876258),
StringTable.aka(1793876307),
StringTable.aka(1793876348),
StringTable.aka(1793876329),
StringTable.aka(1793876112),
StringTable.aka(1793876157),
StringTable.aka(1793876134),
StringTable.aka(1793876175),
StringTable.aka(1793876218),
StringTable.aka(1793876201),
StringTable.aka(1793875994),
StringTable.aka(1793875979),
StringTable.aka(1793876022),
StringTable.aka(1793876001),
StringTable.aka(1793876050),
StringTable.aka(1793876035),
StringTable.aka(1793876076),
StringTable.aka(1793876893),
StringTable.aka(1793876872),
StringTable.aka(1793876927),
StringTable.aka(1793876910),
StringTable.aka(1793876937),
StringTable.aka(1793876984),
StringTable.aka(1793876969),
StringTable.aka(1793876756),
StringTable.aka(1793876739),
StringTable.aka(1793876780),
StringTable.aka(1793876829),
StringTable.aka(1793876810),
StringTable.aka(1793876853),
StringTable.aka(1793876628),
StringTable.aka(1793876665),
StringTable.aka(1793876646),
StringTable.aka(1793876693),
StringTable.aka(1793876678),
StringTable.aka(1793876731),
StringTable.aka(1793876710),
StringTable.aka(1793876493),
StringTable.aka(1793876536),
StringTable.aka(1793876519),
StringTable.aka(1793876560),
StringTable.aka(1793876601),
StringTable.aka(1793876580),
StringTable.aka(1793877395),
StringTable.aka(1793877432),
StringTable.aka(1793877413),
StringTable.aka(1793877456),
StringTable.aka(1793877503),
StringTable.aka(1793877476),
StringTable.aka(1793877265),
StringTable.aka(1793877304),
StringTable.aka(1793877285),
StringTable.aka(1793877324),
StringTable.aka(1793877369),
StringTable.aka(1793877354),
StringTable.aka(1793877143),
StringTable.aka(1793877120),
StringTable.aka(1793877165),
StringTable.aka(1793877208),
StringTable.aka(1793877191),
StringTable.aka(1793877232),
StringTable.aka(1793877023),
StringTable.aka(1793877000),
StringTable.aka(1793877055),
StringTable.aka(1793877086),
StringTable.aka(1793877057),
StringTable.aka(1793877106),
StringTable.aka(1793877089),
StringTable.aka(1793877906),
StringTable.aka(1793877949),
StringTable.aka(1793877982),
StringTable.aka(1793878005),
StringTable.aka(1793877780),
StringTable.aka(1793877813),
StringTable.aka(1793877854),
StringTable.aka(1793877877),
StringTable.aka(1793877646),
StringTable.aka(1793877689),
StringTable.aka(1793877672),
StringTable.aka(1793877723),
StringTable.aka(1793877748),
StringTable.aka(1793877525),
StringTable.aka(1793877510),
StringTable.aka(1793877541),
StringTable.aka(1793877586),
StringTable.aka(1793877627),
StringTable.aka(1793878420),
StringTable.aka(1793878409),
StringTable.aka(1793878458),
StringTable.aka(1793878439)
        };

        /// <summary>
        /// The view model is injected rather than created here, so several pages can share one
        /// instance.
        /// </summary>
        public SignUpView(ProfileViewModel vm)
        {
            this.vm = vm;
            // Assigned before InitializeComponent, so bindings declared in the XAML already have
            // vm as their source while the page loads.
            BindingContext = vm;
            InitializeComponent();
            // This must follow InitializeComponent, because suggestionsList is an element field
            // that is only set while the XAML loads; before that it would be null. The full list
            // is shown until the first keystroke.
            suggestionsList.ItemsSource = all_villages;
        }

        /// <summary>
        /// Wired as a TextChanged handler, so it runs on every edit, including each typed or
        /// deleted character.
        /// </summary>
        private async void OnVillageTextChanged(object sender, TextChangedEventArgs e)
        {
            //suppose the all_villages is a List<string>.
            string search = e.NewTextValue.ToLower();
            // Both sides are lowercased, so the match ignores case. For example, typing "FIELD"
            // gives the search "field", which matches an entry "Northfield" lowercased to
            // "northfield". When the text is cleared, the search is empty, Contains returns true
            // for every entry, and the whole list comes back. ToList makes a new list, so
            // all_villages itself is never altered.
            var filtered = all_villages.Where(x => x.ToLower().Contains(search)).ToList();
            suggestionsList.ItemsSource = filtered;
            // The list is hidden when nothing matches, so an empty list takes no space on the
            // page.
            suggestionsList.IsVisible = filtered.Any();
            // Scrolls with animation until registerButton sits at the end of the visible area.
            // This keeps the suggestions, which may have just appeared or grown, in view along
            // with the button below them.
            await scrollView.ScrollToAsync(registerButton, ScrollToPosition.End, true);
        }
        private void OnSuggestionSelected(object sender, SelectionChangedEventArgs e)
        {
            // CurrentSelection can be empty, and the as cast gives null for an item that is not a
            // string. Either way selected is null and nothing changes.
            var selected = e.CurrentSelection.FirstOrDefault() as string;
            if (selected != null)
            {
                // Setting Text raises the entry's TextChanged event, so any TextChanged handler
                // attached to vilageTxt runs with the chosen text.
                vilageTxt.Text = selected;
                // Hidden after the entry is updated. Without this, the list would stay open under
                // the completed field.
                suggestionsList.IsVisible = false;
            }
        }
    }
}
