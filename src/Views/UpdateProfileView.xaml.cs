/*
 * Backs a profile update page whose village entry offers type-ahead suggestions drawn from a fixed
 * list of strings looked up in StringTable. The constructor binds the page to the view model and
 * shows the whole list. Each text change filters the list into a new suggestion source, shows or
 * hides it, and scrolls the form down to the register button. Picking a suggestion writes it into
 * the village entry and hides the list. On each navigation to the page, the login field is filled
 * with the current user's email and locked.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class UpdateProfilePage : ContentPage
{
    /// <summary>
    /// Same instance that becomes the BindingContext in the constructor.
    /// </summary>
    private readonly ProfileViewModel _viewModel;

    /// <summary>
    /// Master list of suggestions. Nothing in this class adds to it or removes from it: filtering
    /// builds a new list each time, so clearing the entry can always return to the full set.
    /// </summary>
    private List<string> _villages = new()
    {
        StringTable.Get(1793873564), StringTable.Get(1793873543), StringTable.Get(1793873580), StringTable.Get(1793873631), StringTable.Get(1793873644), StringTable.Get(1793873431), StringTable.Get(1793873470), StringTable.Get(1793873441),
        StringTable.Get(1793873488), StringTable.Get(1793873473), StringTable.Get(1793873516), StringTable.Get(1793874333), StringTable.Get(1793874318), StringTable.Get(1793874365), StringTable.Get(1793874346), StringTable.Get(1793874391),
        StringTable.Get(1793874428), StringTable.Get(1793874409), StringTable.Get(1793874198), StringTable.Get(1793874237), StringTable.Get(1793874212), StringTable.Get(1793874257), StringTable.Get(1793874302), StringTable.Get(1793874279),
        StringTable.Get(1793874108), StringTable.Get(1793874095), StringTable.Get(1793874132), StringTable.Get(1793874113), StringTable.Get(1793874154), StringTable.Get(1793873941), StringTable.Get(1793873920), StringTable.Get(1793873967),
        StringTable.Get(1793874010), StringTable.Get(1793873995), StringTable.Get(1793874034), StringTable.Get(1793874847), StringTable.Get(1793874818), StringTable.Get(1793874863), StringTable.Get(1793874900), StringTable.Get(1793874883),
        StringTable.Get(1793874922), StringTable.Get(1793874707), StringTable.Get(1793874742), StringTable.Get(1793874777), StringTable.Get(1793874756), StringTable.Get(1793874803), StringTable.Get(1793874586), StringTable.Get(1793874567),
        StringTable.Get(1793874610), StringTable.Get(1793874655), StringTable.Get(1793874632), StringTable.Get(1793874683), StringTable.Get(1793874660), StringTable.Get(1793874455), StringTable.Get(1793874494), StringTable.Get(1793874473),
        StringTable.Get(1793874516), StringTable.Get(1793874497), StringTable.Get(1793874536), StringTable.Get(1793875351), StringTable.Get(1793875390), StringTable.Get(1793875365), StringTable.Get(1793875410), StringTable.Get(1793875455),
        StringTable.Get(1793875430), StringTable.Get(1793875217), StringTable.Get(1793875258), StringTable.Get(1793875233), StringTable.Get(1793875268), StringTable.Get(1793875319), StringTable.Get(1793875296), StringTable.Get(1793875089),
        StringTable.Get(1793875132), StringTable.Get(1793875119), StringTable.Get(1793875162), StringTable.Get(1793875147), StringTable.Get(1793875182), StringTable.Get(1793874957), StringTable.Get(1793875006), StringTable.Get(1793874987),
        StringTable.Get(1793875030), StringTable.Get(1793875011), StringTable.Get(1793875870), StringTable.Get(1793875859), StringTable.Get(1793875902), StringTable.Get(1793875887), StringTable.Get(1793875916), StringTable.Get(1793875959),
        StringTable.Get(1793875740), StringTable.Get(1793875727), StringTable.Get(1793875748), StringTable.Get(1793875803), StringTable.Get(1793875838), StringTable.Get(1793875819), StringTable.Get(1793875606), StringTable.Get(1793875585),
        StringTable.Get(1793875628), StringTable.Get(1793875665), StringTable.Get(1793875650), StringTable.Get(1793875685), StringTable.Get(1793875478), StringTable.Get(1793875461), StringTable.Get(1793875508), StringTable.Get(1793875495),
        StringTable.Get(1793875536), StringTable.Get(1793875527), StringTable.Get(1793875570), StringTable.Get(1793875553), StringTable.Get(1793876362), StringTable.Get(1793876389), StringTable.Get(1793876416), StringTable.Get(1793876457),
        StringTable.Get(1793876240), StringTable.Get(1793876283), StringTable.Get(1793876258), StringTable.Get(1793876307), StringTable.Get(1793876348), StringTable.Get(1793876329), StringTable.Get(1793876112), StringTable.Get(1793876157),
        StringTable.Get(1793876134), StringTable.Get(1793876175), StringTable.Get(1793876218), StringTable.Get(1793876201), StringTable.Get(1793875994), StringTable.Get(1793875979), StringTable.Get(1793876022), StringTable.Get(1793876001),
        StringTable.Get(1793876050), StringTable.Get(1793876035), StringTable.Get(1793876076), StringTable.Get(1793876893), StringTable.Get(1793876872), StringTable.Get(1793876927), StringTable.Get(1793876910), StringTable.Get(1793876937),
        StringTable.Get(1793876984), StringTable.Get(1793876969), StringTable.Get(1793876756), StringTable.Get(1793876739), StringTable.Get(1793876780), StringTable.Get(1793876829), StringTable.Get(1793876810), StringTable.Get(1793876853),
        StringTable.Get(1793876628), StringTable.Get(1793876665), StringTable.Get(1793876646), StringTable.Get(1793876693), StringTable.Get(1793876678), StringTable.Get(1793876731), StringTable.Get(1793876710), StringTable.Get(1793876493),
        StringTable.Get(1793876536), StringTable.Get(1793876519), StringTable.Get(1793876560), StringTable.Get(1793876601), StringTable.Get(1793876580), StringTable.Get(1793877395), StringTable.Get(1793877432), StringTable.Get(1793877413),
        StringTable.Get(1793877456), StringTable.Get(1793877503), StringTable.Get(1793877476), StringTable.Get(1793877265), StringTable.Get(1793877304), StringTable.Get(1793877285), StringTable.Get(1793877324), StringTable.Get(1793877369),
        StringTable.Get(1793877354), StringTable.Get(1793877143), StringTable.Get(1793877120), StringTable.Get(1793877165), StringTable.Get(1793877208), StringTable.Get(1793877191), StringTable.Get(1793877232), StringTable.Get(1793877023),
        StringTable.Get(1793877000), StringTable.Get(1793877055), StringTable.Get(1793877086), StringTable.Get(1793877057), StringTable.Get(1793877106), StringTable.Get(1793877089), StringTable.Get(1793877906), StringTable.Get(1793877949),
        StringTable.Get(1793877982), StringTable.Get(1793878005), StringTable.Get(1793877780), StringTable.Get(1793877813), StringTable.Get(1793877854), StringTable.Get(1793877877), StringTable.Get(1793877646), StringTable.Get(1793877689),
        StringTable.Get(1793877672), StringTable.Get(1793877723), StringTable.Get(1793877748), StringTable.Get(1793877525), StringTable.Get(1793877510), StringTable.Get(1793877541), StringTable.Get(1793877586), StringTable.Get(1793877627),
        StringTable.Get(1793878420), StringTable.Get(1793878409), StringTable.Get(1793878458), StringTable.Get(1793878439)
    };

    /// <summary>
    /// The caller supplies the view model. The page does not create it.
    /// </summary>
    public UpdateProfilePage(ProfileViewModel viewModel)
    {
        _viewModel = viewModel;
        // Set before InitializeComponent, so bindings declared in the XAML resolve against the
        // view model as the elements are created.
        BindingContext = viewModel;

        InitializeComponent();
        // Starts with every entry as the source, in the master order, before the user types
        // anything.
        suggestionsList.ItemsSource = _villages;
    }

    private async void OnVillageTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null NewTextValue becomes an empty query. Every string contains the empty string, so
        // clearing the entry matches every entry and brings back the full list.
        var query = (e.NewTextValue ?? string.Empty).ToLower();
        // Each name is lowered as the query is, so the match ignores case. Matches keep the order
        // of the master list.
        var matches = _villages.Where(i => i.ToLower().Contains(query)).ToList();
        
        // Gets a new list on every keystroke. The master list stays intact for the next query.
        suggestionsList.ItemsSource = matches;
        // Hides the suggestion list when nothing matches, so an empty box is not shown.
        suggestionsList.IsVisible = matches.Any();
        // Scrolls with animation to the end of the register button after each change, bringing the
        // part of the form below the suggestions into view. This handler is async void, so the
        // event raiser does not wait for the scroll to finish.
        await scrollView.ScrollToAsync(registerButton, ScrollToPosition.End, true);
    }

    private void OnSuggestionSelected(object sender, SelectionChangedEventArgs e)
    {
        // The 'as' cast returns null for an empty selection or for an item that is not a string.
        // Both cases fall through without any change.
        var selected = e.CurrentSelection.FirstOrDefault() as string;
        if (selected != null)
        {
            // Copies the chosen name into the village entry. The suggestion list is hidden only
            // once a real string has been picked.
            vilageTxt.Text = selected;
            suggestionsList.IsVisible = false;
        }
    }

    /// <summary>
    /// Runs the same scroll as the text handler, so focusing the entry also brings the register
    /// button into view.
    /// </summary>
    private async void OnEntryFocused(object sender, FocusEventArgs e)
    {
        await scrollView.ScrollToAsync(registerButton, ScrollToPosition.End, true);
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);

        // Runs on every navigation to this page, so the login field shows the user who is current
        // at that moment. The field is then made read-only, so it can be shown but not edited on
        // this page.
        LoginTxt.Text = SessionManager.GetCurrentUser().Email;
        LoginTxt.IsReadOnly = true;
    }
}
